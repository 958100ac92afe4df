using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Runtime.Serialization;

namespace Quasaren.Core.Business.Services.ConfigModels
{
    /// <summary>
    /// The managers the caller's configuration names for each contract, read from the section
    /// registered under this handler's full type name.
    /// </summary>
    public class ServiceManagerConfigSection : IConfigurationSectionHandler
    {
        /// <summary>
        /// Null when the configuration has no such section.
        /// </summary>
        public ContractCollection ContractHandlers
        {
            get { return ConfigurationManager.GetSection(typeof(ServiceManagerConfigSection).FullName) as ContractCollection; }
        }

        public object Create(object parent, object configContext, XmlNode section)
        {
            return SerializationHelper.XmlDeserializeFromString<ContractCollection>(section.InnerXml);
        }
    }

    [XmlRoot("contracts")]
    public class ContractCollection
    {
        [XmlElement("contract")]
        public List<Contract> Contracts { get; set; }

        /// <summary>
        /// The manager of the contract named after TContract's full name, or default(TContract)
        /// when no contract is.
        /// </summary>
        internal TContract CreateManager<TContract, TDefaultManager>(MethodBase methodBase) where TContract : IBaseContract
        {
            Contract contract = Contracts == null ? null : Contracts.Find(c => typeof(TContract).FullName.Equals(c.Name, StringComparison.CurrentCultureIgnoreCase));
            return contract == null ? default(TContract) : contract.CreateManager<TContract>(methodBase);
        }
    }
}
