/*
 * Turns a property into a ValidationEnumIsDefined validator that reads the property's value
 * through an accessor expression and hands it on as an Enum.
 */
namespace Quasaren.Core.Business.Validation.Attribute
{
	#region Using Directives

	using System;
	using System.ComponentModel.DataAnnotations;
	using System.Web;
    using Quasaren.Core.Business.Validation.Validater;

	#endregion

    public class ValidationEnumIsDefinedAttribute : ValidationBaseAttribute
    {
        #region Constructor

        public ValidationEnumIsDefinedAttribute()
		{ 

		}

        public ValidationEnumIsDefinedAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey)
		{ 

		}
		#endregion

		#region Method
        public override IValidation<object> CreateValidater(System.Reflection.PropertyInfo property)
        {
            // The value is cast to Enum as it is read: a property holding a non-enum value makes
            // the cast throw InvalidCastException, while null passes through as null.
            var v = new Quasaren.Core.Business.Validation.Validater.ValidationEnumIsDefined<object>(
                          p => (Enum)CreateVariableAccessor(property).Compile()(p));
            return InitializeValidator(v, property);
        }
		#endregion
	}
}
