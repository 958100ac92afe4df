/*
 * XML-bound debugger settings: Enabled stays a raw string, and IsEnabled parses it with true as
 * the fallback, so a missing attribute means enabled; LogType defaults to txt.
 */
using System.Xml.Serialization;
using Quasaren.Core.Helper;
using Quasaren.Core.Math;

namespace Quasaren.Core.Diagnostics.ConfigModels
{
    public class DebugerProperties
    {

        public DebugerProperties()
        {
            LogType = "txt";
        }
        [XmlAttribute]
        public string Enabled { get; set; }
        [XmlIgnore]
        public bool IsEnabled
        {
            get { return ParseHelper.ParseWithDefault(Enabled, true); }
        }
        [XmlAttribute]
        public string LogType { get; set; }

    }
}
