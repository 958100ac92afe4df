/*
 * Maps an XML document whose root element is Trace onto an object holding a mixed sequence of
 * trace records and a sequence of compressed log entries, for reading and writing with
 * XmlSerializer.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    [XmlRoot("Trace")]
    public class FlatTraceEntity
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the instance when
        /// reading.
        /// </summary>
        public FlatTraceEntity()
        {

        }

        /// <summary>
        /// With several XmlElement attributes on one array, its items sit directly under Trace in
        /// order, without a wrapper; each element name selects the concrete class when reading, and
        /// writing an item of an unlisted type makes serialization throw.
        /// </summary>
        [XmlElement(typeof(FlatTraceSqlEntity), ElementName="Sql")]
        [XmlElement(typeof(FlatTraceTimeEntity), ElementName = "Time")]
        [XmlElement(typeof(FlatTraceSessionEntity), ElementName="Session")]
        [XmlElement(typeof(FlatTraceObjectEntity), ElementName = "Object")]
        [XmlElement(typeof(FlatTraceExceptionEntity), ElementName = "Exception")]
        [XmlElement(typeof(FlatTraceMessageEntity), ElementName = "Message")]
        [XmlElement(typeof(FlatTraceGeneratorEntity), ElementName = "Generator")]
        [XmlElement(typeof(FlatTraceOutputEntity), ElementName = "Output")]
        [XmlElement(typeof(FlatTraceInputEntity), ElementName = "Input")]
        [XmlElement(typeof(FlatTraceMethodEntity), ElementName = "Method")]
        public BaseFlatTraceEntity[] Items
        {
            get;
            set;
        }


        [XmlElement(typeof(CompressedLogEntity), ElementName = "CompressedLogEntity")]
        public CompressedLogEntity[] CompressedLogs
        {
            get;
            set;
        }
    }
}
