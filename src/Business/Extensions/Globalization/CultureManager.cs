using System;
using Quasaren.Core.Business;
using System.Reflection;
using System.Configuration;
using Quasaren.Core.Business.Contract;

namespace Quasaren.Core.Business.Extensions.Globalization
{
   
    #region CultureManager

    /// <summary>
    /// Provides the entry point for getting access to the application's culture manager instance.
    /// </summary>
    public class CultureManager
    {

        #region Fields
        private static volatile ICultureManager _cultureManager = null;
        #endregion

        #region Properties

        /// <summary>
        /// Returns the instance of the culture manager regarding the configuration.
        /// </summary>
        public static ICultureManager Instance
        {
            get
            {
                // The null check is repeated inside the lock, so two threads arriving together
                // create one instance.
                if (_cultureManager == null)
                {
                    lock (typeof(ICultureManager))
                    {
                        CultureManagerConfigurationSection section =
                            ConfigurationManager.GetSection(CultureManagerConfigurationSection.Name) as CultureManagerConfigurationSection;

                        // Without a "cultureManager" section the property returns null and retries
                        // the lookup on every access.
                        if (section != null && _cultureManager == null)
                        {
                            // Type.GetType with throwOnError true raises for an unresolvable name,
                            // and the type needs a public parameterless constructor or Invoke
                            // fails on a null constructor.
                            Type type = Type.GetType(section.Type, true);
                            ConstructorInfo constructor = type.GetConstructor(new Type[0]);
                            _cultureManager = (ICultureManager)constructor.Invoke(new object[0]);
                        }
                    }
                }

                return _cultureManager;
            }
        }

        #endregion
    }
    #endregion
}
