/*
 * Validation attribute that turns a property into an object validator: CreateValidater builds a
 * ValidationValidateObject, feeds it the property's compiled accessor, and passes it through the
 * base InitializeValidator.
 */
using Quasaren.Core.Business.Validation.Validater;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Quasaren.Core.Business.Validation.Attribute
{
    public class ValidationValidateObjectAttribute : ValidationBaseAttribute
    {
        public ValidationValidateObjectAttribute()
            : base()
        {
        }
        public ValidationValidateObjectAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey)
        {
        }
        /// <summary>
        /// Sets only Validater; the base is built with its parameterless constructor.
        /// </summary>
        public ValidationValidateObjectAttribute(Type validater)
        {
            this.Validater = validater;
        }
        #region Properties
        private Type _validater;
        public Type Validater
        {
            get { return _validater; }
            set { _validater = value; }
        }
        #endregion

        public override IValidation<object> CreateValidater(PropertyInfo property)
        {
            // The lambda compiles CreateVariableAccessor(property) anew on every call, then
            // applies it to x.
            return InitializeValidator(new ValidationValidateObject<object>(x => CreateVariableAccessor(property).Compile()(x)), property);
        }
    }
}
