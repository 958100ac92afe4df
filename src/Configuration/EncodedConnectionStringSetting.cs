/*
 * Configuration section with one required string attribute, CryptedConnectionString, which is read
 * and written through the section's indexer under that same key.
 */
using System.Configuration;

namespace Quasaren.Core.Configuration
{

    public class EncodedConnectionStringSetting : ConfigurationSection
    {

        [ConfigurationProperty("CryptedConnectionString", IsRequired = true)]
        public string CryptedConnectionString
        {
            get { return (string)this["CryptedConnectionString"]; }
            set { this["CryptedConnectionString"] = value; }
        }
    }

}
