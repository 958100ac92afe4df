/*
 * Loads the machineKey web configuration section on first use, caches it in a static field, and
 * exposes its Key and IV strings decoded from Base64 into byte arrays.
 */
using System;
using System.Security.Cryptography;
using System.Web.Configuration;

namespace Quasaren.Core.Security.Cryptography
{
    public static class MachineKey
    {
        private const string ConfigKeyName = "machineKey";
        private static MachineKeyConfigSection GetSection
        {
            get
            {
                // If the lookup returns null, the field stays null and the next read looks the
                // section up again.
                if (_section == null) { _section = (MachineKeyConfigSection)WebConfigurationManager.GetSection(ConfigKeyName); }
                return _section;
            }
        }

        private static MachineKeyConfigSection _section = null;

        public static byte[] Key
        {
            get { return Convert.FromBase64String(GetSection.Key);
            }
        }
        public static byte[] IV
        {
            get { return Convert.FromBase64String(GetSection.IV);
            }
        }
    }

}
