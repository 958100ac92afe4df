/*
 * Gives classes, methods, properties and events a display name that is looked up from resources
 * through the stored provider type and key, instead of a fixed string.
 */
using Quasaren.Core.Resources;
using System;
using System.ComponentModel;

namespace Quasaren.Core.ComponentModel
{
    [AttributeUsageAttribute(AttributeTargets.Class
    | AttributeTargets.Method | AttributeTargets.Property
    | AttributeTargets.Event)]
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private string _resourceKey = String.Empty;
        private Type _resourceManagerProvider = null;
        public LocalizedDisplayNameAttribute(Type resourceManagerProvider, string resourceKey)
        {
            _resourceManagerProvider = resourceManagerProvider;
            _resourceKey = resourceKey;
        }
        public override string DisplayName
        {
            get
            {
                // The lookup runs on every read of DisplayName and nothing is cached, so each read
                // returns whatever ResourceManagerHelper yields at that moment.
                string displayName = ResourceManagerHelper.LookupResource(_resourceManagerProvider, _resourceKey);
                return displayName;
            }
            
        }
    }
}
