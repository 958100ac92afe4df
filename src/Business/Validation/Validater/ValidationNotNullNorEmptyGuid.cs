using System;
using System.Linq.Expressions;
using Quasaren.Core.Reflection;

namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>
    /// This class performs the validation process for a Guid that can't be Guid.Empty.
    /// </summary>
    /// <typeparam name="T">The type of the entity whose members are going to be validated.</typeparam>
    public class ValidationNotNullNorEmptyGuid<T> : ValidationBase<T>
    {
        public ValidationNotNullNorEmptyGuid() { }

        public ValidationNotNullNorEmptyGuid(Expression<Func<T, Guid>> variable) : this()
        {
            this.Variable = variable;
        }

        public Expression<Func<T, Guid>> Variable { get; set; }

        public override ValidationStatus Validate(T t)
        {
            if (Variable == null) { throw new NotSupportedException(Resources.ValidationMessages.VariableExpressionCannotBeNull); }

            if (Variable.Compile()(t) == Guid.Empty) return CreateValidationStatus(Resources.ValidationMessages.CannotBeNull,
                MethodInfoHelper.GetPropertyName(Variable), MethodInfoHelper.GetLocalizedPropertyName(Variable));
            return new ValidationStatus();
        }
    }
}
