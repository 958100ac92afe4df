/*
 * Looks up a resource string through the first static ResourceManager property found on the given
 * type, returning the key itself when there is none.
 */
using System;

namespace Quasaren.Core.Resources
{
    public static class ResourceManagerHelper
    {
        public static String LookupResource(Type resourceManagerProvider, string resourceKey)
        {
            foreach (var staticProperty in resourceManagerProvider.GetProperties(System.Reflection.BindingFlags.Static |
                     System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (staticProperty.PropertyType == typeof(System.Resources.ResourceManager))
                {
                    var resourceManager = (System.Resources.ResourceManager)staticProperty.GetValue(null, null);

                    // If the key is missing, GetString's null is returned, not the key.
                    return resourceManager.GetString(resourceKey);
                }
            }

            return resourceKey;
        }
    }
}
