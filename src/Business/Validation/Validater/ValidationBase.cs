using System;

namespace Quasaren.Core.Business.Validation.Validater
{
    using Quasaren.Core.Resources;
    /// <summary>
    /// A base validation object
    /// </summary>
    /// <typeparam name="T">type of the validated object</typeparam>
    public abstract class ValidationBase<T> : IValidation<T>
    {
        /// <summary>
        /// Base for single rules; a custom Message, PropertyName or DisplayPropertyName overrides
        /// the default that the derived rule supplies.
        /// </summary>
        public ValidationBase()
        {
        }

        /// <summary>
        /// Gets or sets the message to be set when an item is not valid, you can use {0} for the property name and {1} for the value
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// When set, replaces the property name derived from the rule's expression.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Used only when the display name passed to CreateValidationStatus is null or empty.
        /// </summary>
        public string DisplayPropertyName { get; set; }

        #region IValidation<T> Members

        /// <summary>
        /// Implements interface for <see cref="IValidation{T}"/>.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public abstract ValidationStatus Validate(T t);

        #endregion
        
        protected string GetMessage(string defaultMessage)
        {
            return this.GetMessage(defaultMessage, this.Message);
        }

        protected string GetMessage(string defaultMessage, string customMessage)
        {
            return GetDisplayString(defaultMessage, customMessage);
        }

        protected string GetPropertyName(string defaultPropertyName)
        {
            return this.GetPropertyName(defaultPropertyName, this.PropertyName);
        }

        protected string GetPropertyName(string defaultPropertyName, string customPropertyName)
        {
            return GetDisplayString(defaultPropertyName, customPropertyName);
        }

        /// <summary>
        /// The message and property name passed here are defaults; a non-empty Message or
        /// PropertyName on the rule wins.
        /// </summary>
        protected ValidationStatus CreateValidationStatus(string message)
        {
            return this.CreateValidationStatus(message, this.PropertyName);
        }

        protected ValidationStatus CreateValidationStatus(string message, string propertyName)
        {
            return this.CreateValidationStatus(message, propertyName, this.DisplayPropertyName);
        }

        protected ValidationStatus CreateValidationStatus(string message, string propertyName, string displayPropertyName)
        {            
            // Both the message and the property name go through the custom-over-default lookup, so
            // a rule-level PropertyName replaces one read from the expression.
            return new ValidationStatus(this.GetMessage(message), this.GetPropertyName(propertyName), (String.IsNullOrEmpty(displayPropertyName) ? this.DisplayPropertyName : displayPropertyName));
        }

        private static string GetDisplayString(string defaultValue, string customValue)
        {
            // An empty custom string counts as unset, so "" can never replace a default.
            if (String.IsNullOrEmpty(customValue))
            {
                return defaultValue;
            }
            
            return customValue;
        }        
    }
}
