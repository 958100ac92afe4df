using Quasaren.Core.Diagnostics.ConfigModels;
using System.Xml.Serialization;

namespace Quasaren.Core.Diagnostics.ConfigModels
{
    /// <summary>
    /// Defines all configurations of those two things.  
    /// </summary>
    [XmlRoot("logConfigs")]
    public class LogConfigProperty
    {
        private LogFileProperties _file;
        private DebugerProperties _debug;

        /// <summary>
        /// The instanciator of <c>LogConfigProperty</c>
        /// </summary>
        public LogConfigProperty()
        {
            // Both sections start with defaults, so a config without file or debug elements still
            // gives objects that are not null.
            this._file = new LogFileProperties();
            this._debug = new DebugerProperties();
        }

        /// <summary>
        /// File configuration .
        /// </summary>
        [XmlElement("file")]
        public LogFileProperties File
        {
            // Serialized as the file element; a deserialized config can replace the default
            // instance, including with null when set explicitly.
            get { return _file; }
            set { _file = value; }
        }
        /// <summary>
        /// Debugger configuration .
        /// </summary>
        [XmlElement("debug")]
        public DebugerProperties Debug
        {
            get { return _debug; }
            set { _debug = value; }
        }
    }
}
