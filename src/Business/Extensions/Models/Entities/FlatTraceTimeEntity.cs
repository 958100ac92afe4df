/*
 * Holds one timing record: how long a named trace section took and what kind of section it was,
 * written as attributes of a Time element when serialized to XML. The constructor hands context
 * and timestamp to the base entity, and TraceLogger fills Took in seconds by dividing elapsed
 * milliseconds by 1000.
 */
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [System.Serializable]
    [XmlRoot("Time")]
    public class FlatTraceTimeEntity : BaseFlatTraceEntity
    {  
        string section;
        double took;
        SectionKind kind;


        /// <summary>
        /// Constructor
        /// </summary>
        public FlatTraceTimeEntity()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FlatTraceTimeEntity(string context, System.DateTime time, string section, double took, SectionKind kind)
            : base(context, time)
        {
            Section = section;
            Took = took;
            this.Kind = kind;
        }

        public override string Title
        {
            get { return "Time"; }
        }

        [XmlAttribute]
        public string Section
        {
            get { return section; }
            set { section = value; }
        }

        [XmlAttribute]
        public double Took
        {
            get { return took; }
            set { took = value; }
        }

        [XmlAttribute]
        public SectionKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        public override string ToString()
        {
            // Took carries no unit of its own, so the text adds "s"; for example, 2.5 in a section
            // named Load prints as "Took: 2.5s    -    Section: Load".
            return "Took: " + this.Took + "s    -    Section: " + this.Section;
        }
    }
}
