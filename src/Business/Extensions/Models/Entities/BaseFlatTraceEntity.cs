/*
 * Abstract base for flat trace records. It holds a context string and a timestamp, both written as
 * XML attributes, and each subclass supplies a fixed Title.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable()]
    public abstract partial class BaseFlatTraceEntity : Quasaren.Core.Business.Models.Entities.BaseEntity
    {
        public BaseFlatTraceEntity()
        {

        }

        public BaseFlatTraceEntity(string context, DateTime time)
        {
            Context = context;
            Time = time;
        }

        /// <summary>
        /// Title is computed by each subclass, so XML serialization skips it and nothing needs
        /// restoring after deserialization.
        /// </summary>
        [XmlIgnore()]
        public abstract string Title { get; }

        [XmlAttribute()]
        public string Context { get; set; }

        [XmlAttribute()]
        public DateTime Time { get; set; }
    }
}
