using System;
using Quasaren.Core.Business.Validation.Validater;
using System.Linq.Expressions;
using System.Reflection;

namespace Quasaren.Core.Business.Validation.Attribute
{
    /// <summary>
    /// Specifies that a number is greater than <c>0</c> .
    /// </summary>
    public class ValidationNoneZeroPositiveAttribute : ValidationBaseAttribute
    {
        /// <summary>Instantiate basic <see cref="ValidationNoneZeroPositiveAttribute"/> with default message.</summary>
        public ValidationNoneZeroPositiveAttribute() { }

        /// <summary>Instantiate basic <see cref="ValidationNoneZeroPositiveAttribute"/> with a specified message.</summary>
        /// <param name="messageResourceManagerProvider">The type of the manager used to query the message.</param>
        /// <param name="messageResourceKey">The key of the message to load.</param>
        public ValidationNoneZeroPositiveAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey) { }


        /// <summary>Initializes this attribute's validator instance.</summary>
        /// <param name="property">The property being validated.</param>
        /// <returns>A validator instance.</returns>
        public override IValidation<object> CreateValidater(PropertyInfo property)
        {
            // Accepts values from 1 to long.MaxValue; the value is converted as ValidationIsInRangeAttribute does.
            return InitializeValidator(new ValidationIsInRange<object, long>(x => Convert.ToInt64(CreateVariableAccessor(property).Compile().Invoke(x)), 1, long.MaxValue), property);
        }
    }
}
