/*
 * Maps the cultureManager configuration section: a required type attribute, an optional
 * supportedCultures collection and a required default culture. The default culture may be stored
 * as a CultureInfo or as an identifier string, and the getter accepts either form.
 */
using System;
using System.Configuration;
using System.Globalization;

namespace Quasaren.Core.Business.Extensions.Globalization
{
    public class CultureManagerConfigurationSection : ConfigurationSection
    {
        public const string Name = "cultureManager"; 

        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get
            {
                return (string)this["type"];
            }
            set
            {
                this["type"] = value;
            }
        }
        
        
        [ConfigurationProperty("supportedCultures", IsRequired = false)]
        public CultureElementCollection SupportedCultures
        {
            get
            {
                   return (CultureElementCollection)this["supportedCultures"];
            }
        }

        [ConfigurationProperty("defaultCulture", IsRequired = true)]
        public CultureInfo DefaultCulture
        {
            get
            {
                // A stored CultureInfo is returned as is. Otherwise the value is read as an
                // identifier, so fr-CA becomes new CultureInfo("fr-CA"), and null or empty gives
                // the invariant culture.
                CultureInfo culture = this["defaultCulture"] as CultureInfo;
                if (culture != null)
                {
                    return culture;
                }
                string cultureID = (string)this["defaultCulture"];
                if (string.IsNullOrEmpty(cultureID))
                {
                    return CultureInfo.InvariantCulture;
                }
                else
                {
                    return new CultureInfo(cultureID);
                }
            }
            set
            {
                this["defaultCulture"] = value;
            }
        }

        /// <summary>
        /// Builds the CultureInfo at once, so an unknown identifier throws here rather than on a
        /// later read.
        /// </summary>
        public void SetDefautCulture(string cultureID)
        {
            this["defaultCulture"] = new CultureInfo(cultureID);
        }
    }
}
