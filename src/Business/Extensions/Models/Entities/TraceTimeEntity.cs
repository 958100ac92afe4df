/*
 * A serializable record of one timed section: its name, its duration in Took and its SectionKind,
 * written as XML attributes next to the base entity's time. The two constructors differ only in
 * whether a context string is passed to the base class.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    public class TraceTimeEntity : BaseTraceEntity
    {
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances.
        /// </summary>
        public TraceTimeEntity()
        {
        }
        public TraceTimeEntity(DateTime time, string section, double took, SectionKind kind)
            : base(time)
        {
            this.Section = section;
            this.Took = took;
            this.Kind = kind;
        }
        public TraceTimeEntity(DateTime time, string context, string section, double took, SectionKind kind)
            : base(time, context)
        {
            this.Section = section;
            this.Took = took;
            this.Kind = kind;
        }

        [XmlAttribute]
        public string Section { get; set; }

        [XmlAttribute]
        public double Took { get; set; }

        [XmlAttribute]
        public SectionKind Kind { get; set; }
    }


}
