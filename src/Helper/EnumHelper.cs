/*
 * Parses enum values from text or integers, ignoring case, and looks up localized display strings
 * for enum values in a resource manager. The value's name is the resource key, and the culture
 * comes from CultureManager unless one is given.
 */
using System;
using Quasaren.Core.Business.Extensions.Globalization;
using System.Resources;
using System.Globalization;

namespace Quasaren.Core.Helper
{
    public static class EnumHelper
    {
        public static T Parse<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static T Parse<T>(int value)
        {
            // The integer goes through its decimal string, which Enum.Parse accepts as a numeric
            // value, so 7 parses even if no member has the value 7.
            return Parse<T>(value.ToString());
        }

        public static string LocalizeEnumValue(string valueName, ResourceManager resource)
        {
            return LocalizeEnumValue(valueName, Core.Business.Extensions.Globalization.CultureManager.Instance.CurrentCultureName, resource);
        }

        public static string LocalizeEnumValue(string valueName, string cultureID, ResourceManager resource)
        {
            // A blank culture ID selects the invariant culture, while a null one makes Trim throw;
            // GetString returns null when the key is missing from every fallback culture.
            CultureInfo culture = string.IsNullOrEmpty(cultureID.Trim()) ? CultureInfo.InvariantCulture : new CultureInfo(cultureID);
            return resource.GetString(valueName, culture);
        }

        public static string LocalizeEnumValue<T>(T value, ResourceManager resource)
        {
            return LocalizeEnumValue<T>(Core.Business.Extensions.Globalization.CultureManager.Instance.CurrentCultureName, value, resource);
        }

        public static string LocalizeEnumValue<T>(string cultureID, T value, ResourceManager resource)
        {
            return LocalizeEnumValue(value.ToString(), cultureID, resource);
        }


    }
}
