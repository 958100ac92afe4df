using System;
using System.Collections.Generic;
using System.Xml;

namespace Quasaren.Core.Exceptions
{
    /// <summary>
    /// Provides the ability for an Exception being in serialization process to intervene in the serialization process. (Add a serializable object as extra information for example)
    /// </summary>
    public class XmlEditingEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers write extra elements through this writer while an exception is being
        /// serialized.
        /// </summary>
        private XmlWriter _xmlWriter;
        /// <summary>
        /// Collects exceptions raised while logging, so they can be reported without ending the
        /// serialization.
        /// </summary>
        private List<Exception> exceptionWhileLoggingList;

        public XmlEditingEventArgs()
        {

        }
        public XmlEditingEventArgs(XmlWriter xmlWriter)
        {
            this._xmlWriter = xmlWriter;
        }
        public XmlEditingEventArgs(XmlWriter xmlWriter, List<Exception> exceptionWhileLoggingList)
        {
            this._xmlWriter = xmlWriter;
            this.ExceptionWhileLoggingList = exceptionWhileLoggingList;
        }

        /// <summary>
        /// Will represents the xml writer to continue the serialization. This field can be used to add a new custom element into the Xml. As well as reading the current xml written into the file.
        /// </summary>
        public XmlWriter XmlWriter
        {
            get { return _xmlWriter; }
            set { _xmlWriter = value; }
        }

        public List<Exception> ExceptionWhileLoggingList
        {
            get { return exceptionWhileLoggingList; }
            set { exceptionWhileLoggingList = value; }
        }
    }
}
