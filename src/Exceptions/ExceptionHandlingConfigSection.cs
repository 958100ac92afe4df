/*
 * Serves as both the configuration handler and the model it fills. Create deserializes the
 * section's inner XML into a new instance. Default caches the first lookup of the section, or an
 * empty instance when there is none.
 */
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;
using Quasaren.Core.Exceptions.ConfigModels;
using Quasaren.Core.Runtime.Serialization;

namespace Quasaren.Core.Exceptions
{
    /// <summary>
    /// The channels ExceptionLogger publishes to, read from the configuration section registered
    /// under this handler's full type name; a channel whose element is missing is null.
    /// </summary>
    [XmlRoot("exceptionHandling")]
    public class ExceptionHandlingConfigSection : IConfigurationSectionHandler
    {
        private static ExceptionHandlingConfigSection _config = null;

        public static ExceptionHandlingConfigSection Default
        {
            get
            {
                // The cached value is kept for the rest of the process, so configuration changes
                // made after the first read are never seen.
                if (_config == null)
                {
                    _config = ConfigurationManager.GetSection(typeof(ExceptionHandlingConfigSection).FullName) as ExceptionHandlingConfigSection
                        ?? new ExceptionHandlingConfigSection();
                }
                return _config;
            }
        }

        [XmlElement("file")]
        public FileHandlerProperties File { get; set; }

        [XmlElement("email")]
        public EmailHandlerProperties EMail { get; set; }

        [XmlElement("traceLogger")]
        public TraceLoggerHandlerProperties TraceLogger { get; set; }

        public object Create(object parent, object configContext, XmlNode section)
        {
            // Only the inner XML is passed on, so the section element's own name and attributes
            // are not deserialized.
            return SerializationHelper.XmlDeserializeFromString<ExceptionHandlingConfigSection>(section.InnerXml);
        }
    }
}
