/*
 * XML-bound log file settings that keep every attribute as a raw string and expose typed XmlIgnore
 * properties, which parse those strings through ParseHelper.ParseWithDefault with the class
 * constants as fallbacks. The constructor seeds string defaults, so a new instance reports a size
 * limit of 50, a clean probability of 10 and the XML log type even before deserialization. Filter
 * is created on first read, so it is never null when accessed.
 */
using System.Xml.Serialization;
using Quasaren.Core.Helper;
using Quasaren.Core.Math;

namespace Quasaren.Core.Diagnostics.ConfigModels
{
    public class LogFileProperties
    {
        public const int DefaultCleanFileProbability = 10;
        public const int DefaultMaxLogMegaByteFileSize = 50;
        public const int DefaultWriteCallbackTimeInt = 10000;

        TraceFilter _traceFilter;
        [XmlElement("filters")]
        public TraceFilter Filter
        {
            get
            {
                if (_traceFilter == null)
                {
                    _traceFilter = new TraceFilter();
                }
                return _traceFilter;
            }
            set { _traceFilter = value; }
        }
        public LogFileProperties()
        {
            Directory = string.Empty;
            // Defaults are stored as strings, for example "50", so they serialize back out the
            // same way as values read from config.
            MbMaxSize = DefaultMaxLogMegaByteFileSize.ToString();
            CleanFileProbability = DefaultCleanFileProbability.ToString();
            LogType = LoggerConfigSection.LogType_Xml;
        }
        [XmlAttribute]
        public string Enabled { get; set; }
        [XmlIgnore]
        public bool IsEnabled
        {
            // Unlike DebugerProperties, a missing Enabled value here means disabled.
            get { return ParseHelper.ParseWithDefault(Enabled, false); }
        }
        [XmlAttribute]
        public string Compression { get; set; }
        [XmlIgnore]
        public bool IsCompressionEnabled
        {
            get { return ParseHelper.ParseWithDefault(Compression, false); }
        }
        [XmlAttribute]
        public string Directory { get; set; }
        [XmlAttribute]
        public string MbMaxSize { get; set; }
        [XmlAttribute]
        public string LogType { get; set; }
        [XmlIgnore]
        public long MbMaxSizeLong
        {
            get { return ParseHelper.ParseWithDefault(MbMaxSize, DefaultMaxLogMegaByteFileSize); }
        }
        [XmlAttribute]
        public string CleanFileProbability { get; set; }
        [XmlIgnore]
        public int CleanFileProbabilityInt
        {
            get { return ParseHelper.ParseWithDefault(CleanFileProbability, DefaultCleanFileProbability); }
        }
        /// <summary>
        /// The constructor gives WriteCallbackTime no default; WriteCallbackTimeInt supplies 10000
        /// when it is unset.
        /// </summary>
        [XmlAttribute]
        public string WriteCallbackTime { get; set; }
        [XmlIgnore]
        public int WriteCallbackTimeInt
        {
            get { return ParseHelper.ParseWithDefault(WriteCallbackTime, DefaultWriteCallbackTimeInt); }
        }

    }
}
