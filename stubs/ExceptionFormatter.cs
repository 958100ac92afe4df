// Stand-in for Enterprise Library's Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.ExceptionFormatter,
// which no package registry serves here: the abstract formatter XmlAttributeFormatter derives from.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Threading;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    /// <summary>
    /// Walks an exception and hands each part to the writing methods a derived formatter gives:
    /// description, time, then for the exception and each inner one its type, message, source,
    /// help link, public properties and fields, stack trace and, at the top, the additional info.
    /// </summary>
    public abstract class ExceptionFormatter
    {
        private static readonly string[] WalkedProperties = { "Message", "Source", "HelpLink", "StackTrace", "InnerException", "Data", "TargetSite" };

        private readonly Exception _exception;
        private NameValueCollection _additionalInfo;

        protected ExceptionFormatter(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");
            _exception = exception;
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        /// <summary>
        /// Where and when the exception is formatted: machine, time, application domain, thread.
        /// </summary>
        public NameValueCollection AdditionalInfo
        {
            get
            {
                if (_additionalInfo == null)
                {
                    _additionalInfo = new NameValueCollection();
                    _additionalInfo.Add("MachineName", Environment.MachineName);
                    _additionalInfo.Add("TimeStamp", DateTime.UtcNow.ToString("u"));
                    _additionalInfo.Add("AppDomainName", AppDomain.CurrentDomain.FriendlyName);
                    _additionalInfo.Add("ThreadIdentity", Thread.CurrentPrincipal.Identity.Name);
                    _additionalInfo.Add("WindowsIdentity", Environment.UserName);
                }
                return _additionalInfo;
            }
        }

        public virtual void Format()
        {
            WriteDescription();
            WriteDateTime(DateTime.UtcNow);
            WriteException(_exception, null);
        }

        protected virtual void WriteException(Exception exceptionToFormat, Exception outerException)
        {
            WriteExceptionType(exceptionToFormat.GetType());
            WriteMessage(exceptionToFormat.Message);
            WriteSource(exceptionToFormat.Source);
            WriteHelpLink(exceptionToFormat.HelpLink);
            WriteReflectionInfo(exceptionToFormat);
            WriteStackTrace(exceptionToFormat.StackTrace);
            if (outerException == null)
            {
                WriteAdditionalInfo(AdditionalInfo);
            }
            if (exceptionToFormat.InnerException != null)
            {
                WriteException(exceptionToFormat.InnerException, exceptionToFormat);
            }
        }

        protected void WriteReflectionInfo(Exception exceptionToFormat)
        {
            Type type = exceptionToFormat.GetType();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (Array.IndexOf(WalkedProperties, property.Name) >= 0 || !property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                object value;
                try
                {
                    value = property.GetValue(exceptionToFormat, null);
                }
                catch (TargetInvocationException)
                {
                    // A property whose getter throws is written as null here; Enterprise Library
                    // writes an access-failed text in its place.
                    value = null;
                }
                WritePropertyInfo(property, value);
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                WriteFieldInfo(field, field.GetValue(exceptionToFormat));
            }
        }

        protected abstract void WriteDescription();

        protected abstract void WriteDateTime(DateTime utcNow);

        protected abstract void WriteExceptionType(Type exceptionType);

        protected abstract void WriteMessage(string message);

        protected abstract void WriteSource(string source);

        protected abstract void WriteHelpLink(string helpLink);

        protected abstract void WriteStackTrace(string stackTrace);

        protected abstract void WritePropertyInfo(PropertyInfo propertyInfo, object value);

        protected abstract void WriteFieldInfo(FieldInfo fieldInfo, object value);

        protected abstract void WriteAdditionalInfo(NameValueCollection additionalInformation);
    }
}
