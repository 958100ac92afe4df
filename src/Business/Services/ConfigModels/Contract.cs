/*
 * Configuration model, bound through XML serialization attributes, that maps method names to
 * manager type names for one contract. CreateManager looks up the configuration name of the given
 * method among the method entries, falls back to DefaultManager when none matches, then
 * instantiates that type by reflection and casts it to the requested contract interface.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using Quasaren.Core.Reflection;
using Quasaren.Core.Business.Contract;
namespace Quasaren.Core.Business.Services.ConfigModels
{
    public class Contract
    {
        private string _name;
        [XmlAttribute("name")]
        public string Name 
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _defaultManager;
        [XmlAttribute("defaultManager")]
        public string DefaultManager
        {
            get { return _defaultManager; }
            set { _defaultManager = value; }
        }

        private List<Method> _methods = new List<Method>();
        [XmlElement("method")]
        public List<Method> Methods 
        {
            get { return _methods; }
            set { _methods = value; }
        }

        internal TContract CreateManager<TContract>(MethodBase methodBase) where TContract : IBaseContract
        {
            string methodConfigName = MethodInfoHelper.GetMethodConfigName(methodBase);

            string managerName = DefaultManager;
            // Every entry is checked and the loop never breaks, so when several names match
            // (ignoring case in the current culture) the last entry's manager is used.
            foreach (Method currentMethod in Methods)
            {
                if (currentMethod.Name.Equals(methodConfigName, StringComparison.CurrentCultureIgnoreCase))
                {
                    managerName = currentMethod.Manager;
                }
            }

            // Type.GetType returns null for a name it cannot resolve, and CreateInstance then
            // throws; the resolved type needs a public parameterless constructor, and the cast
            // throws if it does not implement TContract.
            Type contractType = Type.GetType(managerName);
            object contractInstance = Activator.CreateInstance(contractType);
            return (TContract)contractInstance;

        }
    }
}
