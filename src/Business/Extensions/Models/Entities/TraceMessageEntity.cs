/*
 * A trace-tree record of one logged text, kept as an XML attribute. Program's Print shows it as
 * "message:" followed by the text.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    public class TraceMessageEntity : BaseTraceEntity
    {
        public TraceMessageEntity()
        { }

        public TraceMessageEntity(DateTime time, string context, string text)
            : base(time, context)
        {
            Text = text;
        }

        [XmlAttribute]
        public string Text { get; set; }
    }
}
