using System;
using System.Linq.Expressions;
using Quasaren.Core.Reflection;

namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>
    /// This class performs the validation process for a string that can be neither null nor empty.
    /// </summary>
    /// <typeparam name="T">The type of the entity whose members are going to be validated.</typeparam>
    public class ValidationNotNullNorEmpty<T> : ValidationBase<T>
    {
        public ValidationNotNullNorEmpty() { }

        public ValidationNotNullNorEmpty(Expression<Func<T, string>> variable) : this()
        {
            this.Variable = variable;
        }

        public Expression<Func<T, string>> Variable { get; set; }

        public override ValidationStatus Validate(T t)
        {
            if (Variable == null) { throw new NotSupportedException(Resources.ValidationMessages.VariableExpressionCannotBeNull); }

            if (string.IsNullOrEmpty(Variable.Compile()(t))) return CreateValidationStatus(Resources.ValidationMessages.CannotBeNull,
                MethodInfoHelper.GetPropertyName(Variable), MethodInfoHelper.GetLocalizedPropertyName(Variable));
            return new ValidationStatus();
        }
    }
}
