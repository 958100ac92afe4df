using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable()]
    [XmlRoot("Exception")]
    public class FlatTraceExceptionEntity : BaseFlatTraceEntity
    {
        public FlatTraceExceptionEntity()
        { }

        public FlatTraceExceptionEntity(string context, DateTime time, string prefix, string messages, string content)
            : base(context, time)
        {
            Prefix = prefix;
            Messages = messages;
            Content = content;
        }

        public override string Title
        {
            get { return "Exception"; }
        }

        [XmlAttribute]
        public string Prefix { get; set; }

        /// <summary>
        /// The messages of the exception and its inner exceptions, innermost first.
        /// </summary>
        [XmlAttribute]
        public string Messages { get; set; }

        /// <summary>
        /// The exception's XML, as ExceptionLogger writes it.
        /// </summary>
        [XmlElement]
        public string Content { get; set; }
    }
}
