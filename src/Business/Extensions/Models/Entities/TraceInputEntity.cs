/*
 * Trace record that holds a request's parameters as one string, with its time and optional context
 * handed to BaseTraceEntity.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable()]

    public class TraceInputEntity : BaseTraceEntity
    {
        public TraceInputEntity()
        { }
        public TraceInputEntity(DateTime time, string parameters)
            : base(time)
        {
            Parameters = parameters;
        }
        public TraceInputEntity(DateTime time, string context, string parameters)
            : base(time, context)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// Written as a child element, not as an attribute like the text values of the other trace
        /// entities here.
        /// </summary>
        [XmlElement()]
        public string Parameters { get; set; }
    }
}
