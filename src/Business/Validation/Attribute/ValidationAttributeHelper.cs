/*
 * Validates an object by the ValidationBaseAttribute instances declared on its properties,
 * inherited ones included. Validate keeps only the attributes in the requested group, asks each to
 * build a validator for its property, runs it against the whole object and merges every result
 * into one ValidationStatus; ValidateSingle does the same for one named property with no group
 * filter. A null object or an unknown property name yields an empty status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Quasaren.Core.Business.Validation.Validater;

namespace Quasaren.Core.Business.Validation.Attribute
{
    /// <summary>
    /// Uses certain attributes to check for validation
    /// </summary>
    public static class ValidationAttributeHelper
    {
        /// <summary>
        /// Validates the specified o.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public static ValidationStatus Validate(object o)
        {
            return Validate(o, null);
        }

        /// <summary>
        /// Validates the specified o.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="validationGroup">The validation group.</param>
        /// <returns></returns>
        public static ValidationStatus Validate(object o, string validationGroup)
        {
            if (o == null)
                return new ValidationStatus();

            // The query is deferred, so validators are created one at a time as the loop below
            // runs; a property carrying two attributes yields two pairs and two validators.
            var validationList = (from property in o.GetType().GetProperties()
                                  let attributes = property.GetCustomAttributes(typeof(ValidationBaseAttribute), true)
                                  where attributes.Length > 0
                                  from attribute in attributes
                                  select new {Property = property, Attribute = attribute})
                                 .Where(a => ((ValidationBaseAttribute) a.Attribute).IsInGroup(validationGroup))
                                 .Select(a => ((ValidationBaseAttribute) a.Attribute).CreateValidater(a.Property));

            ValidationStatus list = new ValidationStatus();
            foreach (var validation in validationList)
            {
                // Each validator receives the whole object rather than the property's value.
                list.AppendValidation(validation.Validate(o));
            }

            return list;
        }

        /// <summary>
        /// Validates a single property
        /// </summary>
        /// <param name="o"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static ValidationStatus ValidateSingle(object o, string propertyName)
        {
            var list = new ValidationStatus();

            if (o == null)
            {
                return list;
            }

            // GetProperty matches public properties by name case-sensitively, so a name in the
            // wrong case returns the empty status below.
            PropertyInfo prop = o.GetType().GetProperty(propertyName);
            if (prop == null)
            {
                return list;
            }
            var validationList = from a in prop.GetCustomAttributes(typeof(ValidationBaseAttribute), true)
                                          select ((ValidationBaseAttribute)a).CreateValidater(prop);
            foreach (var validation in validationList)
            {
                list.AppendValidation(validation.Validate(o));
            }
            return list;
        }
    }
}
