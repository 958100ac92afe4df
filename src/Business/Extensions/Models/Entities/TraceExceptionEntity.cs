/*
 * A trace-tree record of an exception. Prefix and messages are XML attributes, and the content is
 * a child element. Unlike the flat exception record, its constructor takes the time before the
 * context.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    public class TraceExceptionEntity : BaseTraceEntity
    {
        public TraceExceptionEntity()
        { }

        public TraceExceptionEntity(DateTime time, string context, string prefix, string messages, string content)
            : base(time, context)
        {
            Prefix = prefix;
            Messages = messages;
            Content = content;
        }

        [XmlAttribute]
        public string Prefix { get; set; }

        [XmlAttribute]
        public string Messages { get; set; }

        [XmlElement]
        public string Content { get; set; }
    }
}
