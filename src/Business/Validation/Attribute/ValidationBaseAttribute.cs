/*
 * Base attribute for property validation. A subclass's CreateValidater builds an IValidation for a
 * property, and InitializeValidator then fills in its message and names. The message comes from a
 * resource lookup when a provider type is set, otherwise from Message. CreateVariableAccessor
 * gives validators a reader for the property, and GetDisplayPropertyName prefers a
 * DisplayNameAttribute over the plain property name. IsInGroup decides whether the attribute
 * applies to a given validation group.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Quasaren.Core.Business.Validation.Validater;
using Quasaren.Core.Resources;
using System.ComponentModel;
using System.Resources;

namespace Quasaren.Core.Business.Validation.Attribute
{
  [AttributeUsage(AttributeTargets.Property)]
  public abstract class ValidationBaseAttribute : System.Attribute
  {
    public abstract IValidation<object> CreateValidater(PropertyInfo property);

    /// <summary>
    /// A null value means the attribute belongs to no named group, which IsInGroup treats as
    /// matching only a null or empty group.
    /// </summary>
    public string[] ValidationGroups { get; set; }
    private string _messageResourceKey = string.Empty;


    private Type _messageResourceManagerProvider = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="ValidationBaseAttribute"/> class.
    /// </summary>
    public ValidationBaseAttribute()
    {
      Message = null;
    }

    public ValidationBaseAttribute(Type messageResourceManagerProvider, string messageResourceKey)
      : this(messageResourceManagerProvider, messageResourceKey, null)
    {
    }

    /// <summary>
    /// Only the key and provider are stored; the resource is looked up later in
    /// InitializeValidator. The two-argument constructor passes null here, so ValidationGroups
    /// stays null.
    /// </summary>
    public ValidationBaseAttribute(Type messageResourceManagerProvider, string messageResourceKey, params string[] validationGroup)
    {
      this._messageResourceKey = messageResourceKey;
      this._messageResourceManagerProvider = messageResourceManagerProvider;
      ValidationGroups = validationGroup;
    }


    /// <summary>
    /// Gets or sets the message.
    /// </summary>
    /// <value>The message.</value>
    public string Message { get; set; }

    /// <summary>
    /// Exernals the property accessor.
    /// </summary>
    /// <param name="property">The property.</param>
    protected Expression<Func<object, object>> CreateVariableAccessor(PropertyInfo property)
    {
      // The expression wraps a reflection read of the property on the object passed in, so that
      // object must be an instance of the property's declaring type.
      return x => property.GetValue(x, null);
    }

    /// <summary>
    /// Gets the display name for property.
    /// </summary>
    /// <param name="property">The property.</param>
    protected string GetDisplayPropertyName(PropertyInfo property)
    {
      // With inherit set to true, a DisplayNameAttribute declared on an overridden base property
      // is also found; only the first match is used.
      var displayNameAttributes = property.GetCustomAttributes(typeof(DisplayNameAttribute), true);

      if (displayNameAttributes != null && displayNameAttributes.Length > 0)
      {
        var disable = ((DisplayNameAttribute) displayNameAttributes[0]).DisplayName;
        return disable;
      }
      return property.Name;
    }

    public bool IsInGroup(string group)
    {
      // With groups set, only listed names match: groups {"Save"} match "Save" but not null.
      // Without groups, only a null or empty group matches.
      if (ValidationGroups != null)
      {
        return ValidationGroups.Contains(group);
      }
      if (string.IsNullOrEmpty(group))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Initializes the validator.
    /// </summary>
    /// <param name="validationValidateObject">The validation validate object.</param>
    /// <param name="property">The property.</param>
    protected IValidation<object> InitializeValidator(ValidationBase<object> validationValidateObject, PropertyInfo property)
    {
      // A provider type takes precedence, so Message is ignored whenever a resource provider was
      // given.
      if (this._messageResourceManagerProvider != null)
      {
        validationValidateObject.Message = ResourceManagerHelper.LookupResource(this._messageResourceManagerProvider, this._messageResourceKey);
      }
      else
      {
        validationValidateObject.Message = this.Message;
      }
      validationValidateObject.PropertyName = property.Name;
      validationValidateObject.DisplayPropertyName = GetDisplayPropertyName(property);
      return validationValidateObject;
    }
  }
}
