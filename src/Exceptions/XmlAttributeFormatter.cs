/*
 * Formats an exception as XML where every value becomes an attribute, with Enterprise Library's
 * ExceptionFormatter driving the walk over the exception. Format writes a LoggedException element
 * holding a Head, made of base context, additional information, subscriber output and exceptions
 * raised while logging, followed by an Exception element that the base class fills through the
 * overridden Write methods. All of these go through WriteSingleElement and one shared name set,
 * which is replaced for each element so names only need to be unique within it, and is saved and
 * restored around nested elements.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

using System.Reflection;
using System.Globalization;

using Resx = Quasaren.Core.Exceptions.ExceptionsResx;
using Quasaren.Core.Collections.Generic;
using Quasaren.Core.Xml;
using Quasaren.Core.Resources;

namespace Quasaren.Core.Exceptions
{

    public class XmlAttributeFormatter : ExceptionFormatter
    {
        private readonly XmlWriter _xmlWriter;
        
        /// <summary>
        /// Attribute names already used on the current element, new for each element; a repeated
        /// name gets a numeric suffix.
        /// </summary>
        private Set<string> _attribNameSet = new Set<string>();

        /// <summary>
        /// Created on first read, so callers can add entries without a null check.
        /// </summary>
        private NameValueCollection _quasarenAdditionalInfo;
        public event EventHandler AppendingToHeader;

        public NameValueCollection QuasarenAdditionalInfo
        {
            get
            {
                if (_quasarenAdditionalInfo == null)
                {
                    _quasarenAdditionalInfo = new NameValueCollection();
                }

                return _quasarenAdditionalInfo;
            }
        }

        private string _httpContextInfo;

        public string HttpContextInfo
        {
            get
            {
                return _httpContextInfo;
            }
            set
            {
                _httpContextInfo = value;
            }
        }

        private Exception _currentException = null;

        /// <summary>
        /// Written under WhileLoggingExceptions in the head; the same list is handed to
        /// AppendingToHeader subscribers before its count is read, so entries they add are written
        /// too.
        /// </summary>
        private List<Exception> _exceptionWhileLoggingList = new List<Exception>();

        public List<Exception> ExceptionWhileLoggingList
        {
            get { return _exceptionWhileLoggingList; }
            set { _exceptionWhileLoggingList = value; }
        }
        

        public XmlAttributeFormatter(XmlWriter xmlWriter, Exception exception) : base(exception) 
        {
            if (xmlWriter == null)
                throw new ArgumentNullException("xmlWriter");

            _xmlWriter = xmlWriter;
        }

        /// <summary>
        /// Builds its own writer: indented, one attribute per line and without an XML declaration.
        /// </summary>
        public XmlAttributeFormatter(TextWriter writer, Exception exception)
            : base(exception)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.OmitXmlDeclaration = true;

            _xmlWriter = XmlWriter.Create(writer, settings);
        }

        public XmlWriter Writer
        {
            get
            {
                return _xmlWriter;
            }
        }
        
        public override void Format()
        {
            Writer.WriteStartElement("LoggedException");
            WriteHead();
            Writer.WriteStartElement("Exception");
            // Without this reset the set restored by WriteHttpContext would still hold the
            // AdditionalInformation names, so if "Message" was a key there, the exception's
            // Message would be written as Message_0.
            _attribNameSet = new Set<string>();
            base.Format();
            Writer.WriteEndElement();
            Writer.WriteEndElement();
            Writer.Flush();
        }

        private void WriteHead()
        {
            Writer.WriteStartElement("Head");
            WriteBaseContext();
            WriteAdditionalInformation();
            WriteHttpContext();
            Writer.WriteEndElement();
        }

        private void WriteBaseContext()
        {
            Writer.WriteStartElement("BaseContext");
            _attribNameSet = new Set<string>();
            // AdditionalInfo belongs to the base formatter; each key becomes an attribute name
            // once cleaned.
            foreach (string elementName in base.AdditionalInfo.AllKeys)
            {
                WriteSingleElement(elementName, base.AdditionalInfo[elementName]);
            }

            Writer.WriteEndElement();
        }

        private void WriteAdditionalInformation()
        {
            Writer.WriteStartElement("AdditionalInformation");
            _attribNameSet = new Set<string>();

            foreach (string elementName in QuasarenAdditionalInfo.AllKeys)
            {
                WriteSingleElement(elementName, QuasarenAdditionalInfo[elementName]);
            }

            Writer.WriteEndElement();
        }

        private void WriteHttpContext()
        {
            // The handler is copied to a local before the null check so the check and the call see
            // the same delegate. Subscribers run after AdditionalInformation has closed, inside
            // Head, so they can only add elements, not attributes to Head.
            EventHandler appendingToHeader = AppendingToHeader;
            if (appendingToHeader != null)
                appendingToHeader(this, new XmlEditingEventArgs(Writer, ExceptionWhileLoggingList));
            // Each exception here gets an Exception element of its own with a new name set, so its
            // attributes come before its inner exception's element and are numbered independently
            // of the head's.
            if(ExceptionWhileLoggingList.Count > 0)
            {
                Writer.WriteStartElement("WhileLoggingExceptions"); 
                Set<string> backUpSet = _attribNameSet;
                foreach (var ex  in ExceptionWhileLoggingList)
                {
                    Writer.WriteStartElement("Exception");
                    _attribNameSet = new Set<string>();

                    // A null outer exception takes the direct branch of WriteException, so the
                    // exception's attributes go straight on this Exception element rather than
                    // into an InnerException child.
                    WriteException(ex, null); 
                    Writer.WriteEndElement();
                }
                _attribNameSet = backUpSet;
                Writer.WriteEndElement();
            }
        }

        #region Abstact methods overriding
        
        protected override void WriteDateTime(DateTime utcNow)
        {
            // The UTC time is formatted in the invariant "u" pattern, whose Z marks UTC, e.g.
            // "2009-06-15 13:45:30Z".
            string xmlDateTime = utcNow.ToString("u", DateTimeFormatInfo.InvariantInfo);
            WriteSingleElement("DateTime", xmlDateTime);
        }

        protected override void WriteMessage(string message)
        {
            WriteSingleElement("Message", message);
        }

        protected override void WriteDescription()
        {
            // Names the type of the exception given to the constructor, not that of any inner
            // exception.
            WriteSingleElement("Description", string.Format(CultureInfo.CurrentCulture, Strings.ExceptionWasCaught, base.Exception.GetType().FullName));
        }

        protected override void WriteHelpLink(string helpLink)
        {
            WriteSingleElement("HelpLink", helpLink);
        }

        protected override void WriteStackTrace(string stackTrace)
        {
            WriteSingleElement("StackTrace", stackTrace);
        }

        protected override void WriteSource(string source)
        {
            WriteSingleElement("Source", source);
        }

        protected override void WriteExceptionType(Type exceptionType)
        {
            // The assembly-qualified name adds assembly, version, culture and key token to the
            // full type name.
            WriteSingleElement("ExceptionType", exceptionType.AssemblyQualifiedName);
        }        

        protected override void WriteException(Exception exceptionToFormat, Exception outerException)
        {
            _currentException = exceptionToFormat;
            // A non-null outer exception means the base walk has reached an inner exception: it
            // gets its own InnerException element and a new name set, and the outer set is
            // restored afterwards so names already used on the outer element stay counted.
            if (outerException != null)
            {
                Writer.WriteStartElement("InnerException");
                Set<string> backUpSet = _attribNameSet;
                _attribNameSet = new Set<string>();
                base.WriteException(exceptionToFormat, outerException);
                _attribNameSet = backUpSet;
                Writer.WriteEndElement();
            }
            else
            {
                base.WriteException(exceptionToFormat, outerException);
            }
        }

        private void WriteExceptionData(Exception exceptionToFormat)
        {
            if (exceptionToFormat == null || exceptionToFormat.Data == null)
            {
            }
            else
            {
                foreach (object dataKey in exceptionToFormat.Data.Keys)
                {
                    string key = (dataKey == null) ? "DataUnknownKey" : dataKey.ToString();
                    object dictionaryValue = exceptionToFormat.Data[dataKey];
                    string strValue = (dictionaryValue == null) ? "DataUnknownValue" : dictionaryValue.ToString();
                    WriteSingleElement(key, strValue);
                }
            }
        }

        protected override void WritePropertyInfo(PropertyInfo propertyInfo, object value)
        {

            // A null value is written as "UndefinedValue", so every reflected member still yields
            // an attribute; a name already used on the element, such as a reflected Message, is
            // suffixed.
            string strValue = "UndefinedValue";
            if (value != null)
            {
                strValue = value.ToString();
            }

            WriteSingleElement(propertyInfo.Name, strValue);

        }

        protected override void WriteFieldInfo(FieldInfo fieldInfo, object value)
        {

            string strValue = "UndefinedValue";
            if (value != null)
            {
                strValue = value.ToString();
            }

            WriteSingleElement(fieldInfo.Name, strValue);
        }

        /// <summary>
        /// Left empty; the base formatter's AdditionalInfo is written in the head by
        /// WriteBaseContext instead.
        /// </summary>
        protected override void WriteAdditionalInfo(NameValueCollection additionalInformation)
        {
        }
        #endregion

        /// <summary>
        /// Writes an attribute on the currently open element, so it must run before that element
        /// gets any child, since XmlWriter throws on an attribute after child content. The cleaned
        /// name is suffixed until unused in the current set: the first Message stays Message, the
        /// second becomes Message_0, a third Message_1. The text is HTML-encoded and then escaped
        /// again by the writer, so "&lt;" is stored as "&amp;amp;lt;" and reads back as "&amp;lt;".
        /// </summary>
        private void WriteSingleElement(string elementName,  string elementText)
        {
            string cleanElementName = XmlHelper.GetCleanElementName(elementName);
            string innerElementName = cleanElementName;
            int counter = 0;

            while (_attribNameSet.Contains(innerElementName))
            {
                innerElementName = cleanElementName + "_" + counter.ToString();
                counter++;
            }

            _attribNameSet.Add(innerElementName);

            Writer.WriteAttributeString(innerElementName, HttpUtility.HtmlEncode(elementText));
        }
        
    }
}
