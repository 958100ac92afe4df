/*
 * A flat trace record of a method, serialized as a Method element that holds the class and method
 * names as attributes. Context and time go to the base class, and Title always returns "Method".
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable()]
    [XmlRoot("Method")]
    public class FlatTraceMethodEntity : BaseFlatTraceEntity
    {
        public FlatTraceMethodEntity()
        { }

        public FlatTraceMethodEntity(string context, DateTime time, string className, string methodName)
            : base(context, time)
        {
            ClassName = className;
            MethodName = methodName;
        }

        public override string Title
        {
            get { return "Method"; }
        }

        [XmlAttribute]
        public string ClassName { get; set; }

        [XmlAttribute]
        public string MethodName { get; set; }
    }
}
