/*
 * Attribute that builds an equality validator for the property it decorates. The validator reads
 * that property from the object being validated and compares it with Value, and
 * InitializeValidator completes the setup.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;
using Quasaren.Core.Business.Validation.Validater;

namespace Quasaren.Core.Business.Validation.Attribute
{
    public class ValidationEqualsAttribute:ValidationBaseAttribute
    {
        public ValidationEqualsAttribute() : base()
        { }

        public ValidationEqualsAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey)
        { }

        private object _value;
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// The accessor expression is compiled inside the lambda, so it is compiled again on every
        /// validation, not once here.
        /// </summary>
        public override IValidation<object> CreateValidater(PropertyInfo property)
        {
            return InitializeValidator(new ValidationEquals<object, object>(
                x => CreateVariableAccessor(property).Compile()(x)
                , Value), property);
        }
    }
}
