namespace Quasaren.Core.Business.Validation.Validater
{
    using System;
    using System.Linq.Expressions;
    using Reflection;
    using Resources;

    /// <summary>
    /// ValidationIsInRange<t,tVariable> </p>
    /// Performs a check on variable within the object t, to verify is min "is less then or equal"
    /// to "variable" and "variable" is "less then or equal" to max values.
    /// </summary>
    public class ValidationIsInRange<T, TVariable> : ValidationBase<T> where TVariable : IComparable
    {
        public Expression<Func<T, TVariable>> Variable { get; set; }
        public TVariable Min { get; set; }
        public TVariable Max { get; set; }

        /// <summary>
        /// instanciate the class without any values
        /// </summary>
        public ValidationIsInRange()
        {

        }

        /// <summary>
        /// instanciate the class with the property variable from object public expression values
        /// </summary>
        public ValidationIsInRange(Expression<Func<T, TVariable>> variable, TVariable min, TVariable max)
        {
            Variable = variable;
            Min = min;
            Max = max;
        }


        /// <summary>
        /// validate the value with the minimum and maximum specified
        /// </summary>
        /// <param name="t">the object to validate with</param>
        /// <returns>true if the value is within the range of minimum and maximum of the object
        /// that gets passed in</returns>
        public override ValidationStatus Validate(T t)
        {
            /*
             * verify the preconditions Variable, Minimum, Maximum are not null
             * Verify the precondition for min not to "is more then" Max
             */
            if (Variable == null)
            {
                // A missing accessor is reported as NotSupportedException, while missing bounds or
                // a missing value are reported as NullReferenceException.
                throw new NotSupportedException(ValidationMessages.VariableExpressionCannotBeNull);
            }

            // For a value-type TVariable this comparison is always false, so these checks only
            // throw for reference types such as string.
            if (Min == null)
            {
                throw new NullReferenceException(
                    String.Format(ValidationMessages.CannotBeNull,
                                  MethodInfoHelper.GetPropertyName<ValidationIsInRange<T, TVariable>>(x => x.Min)));
            }
            if (Max == null)
            {
                throw new NullReferenceException(
                    String.Format(ValidationMessages.CannotBeNull,
                                  MethodInfoHelper.GetPropertyName<ValidationIsInRange<T, TVariable>>(x => x.Max)));
            }

            // Equal bounds are allowed. With Min 5 and Max 5, only a value comparing equal to 5
            // passes.
            if (Min.CompareTo(Max) > 0)
            {
                throw new NotSupportedException(ValidationMessages.MinCannotExceedMax);
            }

            // The expression is compiled again on every call to Validate.
            TVariable value = Variable.Compile()(t);

            if (value == null)
            {
                throw new NullReferenceException(
                    String.Format(ValidationMessages.CannotBeNull,
                                  MethodInfoHelper.GetPropertyName<ValidationIsInRange<T, TVariable>>(x => x.Variable)));
            }

            ValidationStatus validation = new ValidationStatus();
            // Both bounds are inclusive. With Min 1 and Max 10, the values 1 and 10 pass and 0 and
            // 11 fail.
            if (value.CompareTo(Min) < 0)
            {
                validation.AppendValidation(
                    CreateValidationStatus(
                        String.Format(ValidationMessages.ValueIsLessThenMinimum, "{0}", Min.ToString()),
                        MethodInfoHelper.GetPropertyName(Variable),
                        MethodInfoHelper.GetLocalizedPropertyName(Variable)));
            }
            // Because Min never exceeds Max here, at most one of the two checks adds a failure.
            if (value.CompareTo(Max) > 0)
            {
                validation.AppendValidation(
                    CreateValidationStatus(
                        String.Format(ValidationMessages.ValueIsMoreThenMaximum, "{0}", Max.ToString()),
                        MethodInfoHelper.GetPropertyName(Variable),
                        MethodInfoHelper.GetLocalizedPropertyName(Variable)));
            }
            // An empty status means the value is in range.
            return validation;
        }

    }
}
