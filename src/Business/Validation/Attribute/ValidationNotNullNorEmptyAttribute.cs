/*
 * Attribute whose validator rejects null or empty values. It picks a string or Guid validator by
 * the property's declared type and throws NotSupportedException for any other type. The validator
 * reads the value through the base class accessor.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Quasaren.Core.Business.Validation.Validater;
using Quasaren.Core.Resources;
using System.Resources;

namespace Quasaren.Core.Business.Validation.Attribute
{
  public class ValidationNotNullNorEmptyAttribute : ValidationBaseAttribute
  {
    public ValidationNotNullNorEmptyAttribute()
    {
    }

    public ValidationNotNullNorEmptyAttribute(Type messageResourceManagerProvider, string messageResourceKey)
      : base(messageResourceManagerProvider, messageResourceKey)
    {
    }

    public override IValidation<object> CreateValidater(PropertyInfo property)
    {
      if (property.PropertyType == typeof (string))
      {
        // Each call of the validating lambda compiles the accessor expression again before reading
        // the value.
        return InitializeValidator(
          new ValidationNotNullNorEmpty<object>(
            x => (string) CreateVariableAccessor(property).Compile()(x)),
          property);
      }
      if (property.PropertyType == typeof (Guid))
      {
        return InitializeValidator(
          new ValidationNotNullNorEmptyGuid<object>(
            x => (Guid) CreateVariableAccessor(property).Compile()(x)),
          property);
      }
      throw new NotSupportedException(ValidationMessages.TheNotNullNorEmptyAttributeCanOnlyBeUsedOnStringAndGuidProperty);
    }
  }
}
