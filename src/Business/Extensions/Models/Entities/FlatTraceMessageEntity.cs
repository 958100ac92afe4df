/*
 * A trace record that carries a single text message. It is serialized under an XML element named
 * Message, with context, time and text as attributes, and ToString returns only the text.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable()]
    [XmlRoot("Message")]
    public class FlatTraceMessageEntity : Quasaren.Core.Business.Extensions.Models.Entities.BaseFlatTraceEntity
    {
        public FlatTraceMessageEntity()
        {

        }

        public FlatTraceMessageEntity(string context, DateTime time, string text): base(context, time)
        {
            Text = text;
		}

        public override string Title
        {
            // This is a constant, matching the XmlRoot element name.
            get { return "Message"; }
        }

        [XmlAttribute()]
        public string Text { get; set; }


        public override string ToString()
        {
            return Text;
        }
    }
}
