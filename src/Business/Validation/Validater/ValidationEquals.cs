using System;
using System.Linq.Expressions;
using Quasaren.Core.Resources;
using Quasaren.Core.Reflection;

namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>
    /// Fails when the selected value is not equal to Value.
    /// </summary>
    public class ValidationEquals<T, TVariable> : ValidationBase<T>
    {
        public ValidationEquals()
        {
        }

        public ValidationEquals(Expression<Func<T, TVariable>> variable, TVariable value)
        {
            this.Variable = variable;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the variable to compare.
        /// </summary>
        /// <value>The variable.</value>
        public Expression<Func<T, TVariable>> Variable { get; set; }

        /// <summary>
        /// Gets or sets the value to be compared.
        /// </summary>
        /// <value>The value.</value>
        public TVariable Value { get; set; }

        /// <summary>
        /// Validates the specified validateable.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override ValidationStatus Validate(T t)
        {
            if (this.Variable == null)
            {
                throw new NotSupportedException(ValidationMessages.VariableExpressionCannotBeNull);
            }
            // The expression is compiled on every call, which costs time for each validated
            // object.
            TVariable variable = this.Variable.Compile().Invoke(t);
            // object.Equals treats two nulls as equal and uses the value's own Equals, so boxed
            // values compare by value.
            if (!object.Equals(variable, this.Value))
            {
                return CreateValidationStatus(ValidationMessages.ValueDoesNotMatchReference, this.Variable.GetPropertyName(), this.Variable.GetLocalizedPropertyName());
            }            
            return new ValidationStatus();
        }
    }
}
