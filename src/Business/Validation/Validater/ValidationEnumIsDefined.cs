using System;
using System.Linq.Expressions;
using Quasaren.Core.Reflection;

namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>
    /// Provides a means for performing an IsDefined validation on the value of a property
	/// that represents an enumerated field.
    /// </summary>
    public class ValidationEnumIsDefined<T> : ValidationBase<T>
    {
        #region variables

        /// <summary>
        /// The selector returns Enum, so the property value arrives boxed and its concrete enum
        /// type must be read at run time.
        /// </summary>
        private Expression<Func<T, Enum>> variable;

        #endregion

        #region constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ValidationEnumIsDefined() { }

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="variable">Input Parameter</param>
        public ValidationEnumIsDefined(Expression<Func<T, Enum>> variable)
        {
            this.Variable = variable;
        }

        #endregion

        #region properties

        public Expression<Func<T, Enum>> Variable
        {
            get { return variable; }
            set { variable = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// This method performs the validation process for an Enumerated fieldVariable.
        /// </summary>
        /// <param name="t">
        /// The instance of the entity whose members are going to be validated in this method.
        /// </param>
        public override ValidationStatus Validate(T t)
        {
            if (Variable == null) { throw new NotSupportedException(Resources.ValidationMessages.VariableExpressionCannotBeNull); }

            var value = Variable.Compile()(t);

            // A null value is reported as CannotBeNull, not as an undefined enumeration value.
            if (value == null) return CreateValidationStatus(Resources.ValidationMessages.CannotBeNull,
                Reflection.MethodInfoHelper.GetPropertyName(Variable), Reflection.MethodInfoHelper.GetLocalizedPropertyName(Variable));

            var type = value.GetType();

            // A value whose run-time type is not an enum throws; the message names T, the entity
            // type, not the property.
            if (!type.IsEnum) { 
                throw new NotSupportedException(string.Format(Resources.ValidationMessages.MustBeAnEnum, typeof(T).Name)); 
            }

            // Enum.IsDefined accepts only values equal to a named constant, so a combination of
            // [Flags] values with no single name of its own fails here.
            if (!Enum.IsDefined(type, Variable.Compile()(t))) return CreateValidationStatus(Resources.ValidationMessages.EnumerationValueIsNotDefined,
                Reflection.MethodInfoHelper.GetPropertyName(Variable), Reflection.MethodInfoHelper.GetLocalizedPropertyName(Variable));

            return new ValidationStatus();
        }

        #endregion
    }
}
