using System.IO;
using System.Xml;

namespace Quasaren.Core.Runtime.Serialization.Xml
{
    /// <summary>
    /// Writes an XML fragment: no declaration and no namespace declarations, so that records can
    /// follow each other in one file and be wrapped in a root element when read.
    /// </summary>
    public class XmlFragmentWriter : XmlTextWriter
    {
        private bool _skipAttribute;

        public XmlFragmentWriter(TextWriter writer)
            : base(writer)
        {
        }

        public override void WriteStartDocument()
        {
        }

        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            if (prefix == "xmlns" || (string.IsNullOrEmpty(prefix) && localName == "xmlns"))
            {
                _skipAttribute = true;
                return;
            }
            base.WriteStartAttribute(prefix, localName, ns);
        }

        public override void WriteString(string text)
        {
            if (!_skipAttribute)
            {
                base.WriteString(text);
            }
        }

        public override void WriteEndAttribute()
        {
            if (_skipAttribute)
            {
                _skipAttribute = false;
                return;
            }
            base.WriteEndAttribute();
        }
    }
}
