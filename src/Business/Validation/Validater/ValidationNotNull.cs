using System;
using System.Linq.Expressions;
using Quasaren.Core.Reflection;

namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>
    /// This class performs the validation process for the member NotNull.
    /// </summary>
    /// <typeparam name="T"> The type of the entity whose members are going to be validated.
    /// The System.Type declaring the members used by this class.</typeparam>
    public class ValidationNotNull<T> : ValidationBase<T>
    {
        #region variables

        private Expression<Func<T, T>> variable;

        #endregion

        #region constructors

        public ValidationNotNull() { }
        
        public ValidationNotNull(Expression<Func<T, T>> variable) : this()
        {
            this.Variable = variable;
        }

        #endregion

        #region properties

        public Expression<Func<T, T>> Variable
        {
            get { return variable; }
            set { variable = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// This method performs the validation process for the Validation Required.
        /// </summary>
        /// <param name="t">
        /// The instance of the entity whose members are going to be validated in this method.
        /// </param>
        public override ValidationStatus Validate(T t)
        {
            // A missing expression throws instead of producing a status.
            if (Variable == null) { throw new NotSupportedException(Resources.ValidationMessages.VariableExpressionCannotBeNull); }

            // For a non-nullable value type T the null comparison below is always false, so only
            // reference or nullable types can fail this check.
            T value = Variable.Compile()(t);

            // The error status carries both the raw property name and its localized display name.
            if(value == null)return CreateValidationStatus(Resources.ValidationMessages.CannotBeNull,
                Reflection.MethodInfoHelper.GetPropertyName(Variable), Reflection.MethodInfoHelper.GetLocalizedPropertyName(Variable));
            return new ValidationStatus();
        }
        #endregion
    }
}
