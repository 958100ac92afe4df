/*
 * XML-serialized file-handler settings are kept as raw attribute strings and read through
 * XmlIgnore'd typed properties. Those properties fall back to defaults when a value is missing or
 * unparsable. The constructor seeds size and probability with their defaults, while Enabled stays
 * null, which IsEnabled reads as true.
 */
using System.Xml.Serialization;
using Quasaren.Core.Math;

namespace Quasaren.Core.Exceptions.ConfigModels
{
    public class FileHandlerProperties
    {
        public const int DefaultCleanFileProbability = 10;
        public const int DefaultMaxExceptionMegaByteFileSize = 50;

        public FileHandlerProperties()
        {
            Directory = string.Empty;
            MbMaxSize = DefaultMaxExceptionMegaByteFileSize.ToString();
            CleanFileProbability = DefaultCleanFileProbability.ToString();
        }

        [XmlAttribute]
        public string Enabled { get; set; }

        [XmlIgnore]
        public bool IsEnabled => ParseHelper.ParseWithDefault(Enabled, true);

        [XmlAttribute]
        public string Directory { get; set; }

        [XmlAttribute]
        public string MbMaxSize { get; set; }

        /// <summary>
        /// The int constant selects the int overload, so a value beyond int range, such as
        /// "3000000000", falls back to 50 before widening to long.
        /// </summary>
        [XmlIgnore]
        public long MbMaxSizeLong => ParseHelper.ParseWithDefault(MbMaxSize, DefaultMaxExceptionMegaByteFileSize);

        [XmlAttribute]
        public string CleanFileProbability { get; set; }

        [XmlIgnore]
        public int CleanFileProbabilityInt => ParseHelper.ParseWithDefault(CleanFileProbability, DefaultCleanFileProbability);
    }
}
