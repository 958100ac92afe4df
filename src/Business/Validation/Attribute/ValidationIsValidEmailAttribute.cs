/*
 * Attribute that checks the decorated property as an email address. It casts the property value to
 * string and passes it to a regular-expression validator.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;
using Quasaren.Core.Business.Validation.Validater;
using Quasaren.Core.Resources;


namespace Quasaren.Core.Business.Validation.Attribute
{
    public class ValidationIsValidEmailAttribute : ValidationBaseAttribute
    {
        public ValidationIsValidEmailAttribute() : base()
        { }

        public ValidationIsValidEmailAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey)
        { }

        public override IValidation<object> CreateValidater(PropertyInfo property)
        {
            return InitializeValidator(new ValidationMatchesRegex<object>(
                                                                                    x => (string)CreateVariableAccessor(property).Compile()(x)
                                                                                    , @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"), property);
        }
    }
}
