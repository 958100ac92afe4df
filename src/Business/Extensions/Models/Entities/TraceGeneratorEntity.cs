/*
 * Trace record that names a generator, with its time and optional context handed to
 * BaseTraceEntity; GeneratorName is serialized as an XML attribute.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    public class TraceGeneratorEntity : BaseTraceEntity
    {
        public TraceGeneratorEntity()
        { }
        public TraceGeneratorEntity(DateTime time, string generatorName)
            : base(time)
        {
            GeneratorName = generatorName;
        }
        /// <summary>
        /// Takes time before context, the reverse of FlatTraceSqlEntity's constructor.
        /// </summary>
        public TraceGeneratorEntity(DateTime time, string context, string generatorName)
            : base(time, context)
        {
            GeneratorName = generatorName;
        }

        [XmlAttribute]
        public string GeneratorName { get; set; }
    }
}
