using System;
using System.Linq.Expressions;
using Quasaren.Core.Reflection;

namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>
    /// Provides the means for calling the validation class programmatically.
    /// Validates the length of a strings.
    /// </summary>
    /// <typeparam name="T"> The type of the entity whose members are going to be validated.
    /// The System.Type declaring the members used by this class.</typeparam>
    public class ValidationStringLength<T> : ValidationBase<T>
    {
        #region variables

        private Expression<Func<T, string>> variable;
        private int? min;
        private int max;

        #endregion

        #region constructors

        public ValidationStringLength() { }
        /// <summary>
        /// Only an upper bound is checked here; Min stays null, so there is no lower limit.
        /// </summary>
        public ValidationStringLength(Expression<Func<T, string>> variable, int max) : this(variable, default(int?), max) { }

        public ValidationStringLength(Expression<Func<T, string>> variable, int? min, int max)
        {
            this.Variable = variable;
            this.Min = min;
            this.Max = max;
        }

        #endregion

        #region properties

        public Expression<Func<T, string>> Variable { get { return variable; } set { variable = value; } }
        public int? Min { get { return min; } set { min = value; } }
        public int Max { get { return max; } set { max = value; } }

        #endregion

        #region methods

        /// <summary>
        /// This method performs the validation process for the string length.
        /// The properties Variable, Min and Max of this very class
        /// are used for the validation.
        /// </summary>
        /// <param name="t">
        /// The instance of the entity whose members are going to be validated in this method.
        /// </param>
        public override ValidationStatus Validate(T t)
        {
            // A missing expression is reported by exception rather than as a validation error,
            // because no property name can be read without it.
            if (Variable == null) { throw new NotSupportedException(Resources.ValidationMessages.VariableExpressionCannotBeNull); }
            // The expression is compiled again on every call.
            string stringValue = Variable.Compile()(t);

            // A null string counts as length 0, so it fails only when Min is above zero and always
            // passes the Max check for any Max of 0 or more.
            int stringLength = stringValue == null ? 0 : stringValue.Length;

            ValidationStatus valStatus = new ValidationStatus();
            string message;
            // Both bounds are inclusive and checked independently: with Min 3 and Max 10, lengths
            // 3 through 10 pass. If Min is greater than Max, one value can receive both errors.
            if (Min.HasValue && (stringLength < Min.Value))
            {
                message = string.Format(GetMessage(Resources.ValidationMessages.MustHaveAtLeastCharacter),
                    Reflection.MethodInfoHelper.GetLocalizedPropertyName(Variable), Min);
                valStatus.AppendError(message, GetPropertyName(Reflection.MethodInfoHelper.GetPropertyName(Variable)));
            }

            if (stringLength > Max)
            {
                message = string.Format(GetMessage(Resources.ValidationMessages.CanNotHaveMoreThenCharacter),
                    Reflection.MethodInfoHelper.GetLocalizedPropertyName(Variable), Max);
                valStatus.AppendError(message, GetPropertyName(Reflection.MethodInfoHelper.GetPropertyName(Variable)));
            }

            return valStatus;
        }
        #endregion
    }
}
