/*
 * Publishes exceptions to several channels: an XML file, email and the trace logger. It falls back
 * to the Windows event log when building the report or a file or email delivery fails. Publish
 * turns the exception into XML once, then gives that same text to each channel in a fixed order.
 * The exception configuration decides which channels run. BindAppDomainUnhandledException hooks
 * unhandled exceptions of the current application domain into the same path. GetXmlVersion returns
 * the XML without publishing it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Xml;
using Quasaren.Core.Business.Extensions.Contract;
using Quasaren.Core.Business.Extensions.Services;
using Quasaren.Core.Configuration;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Exceptions.ConfigModels;
using Quasaren.Core.Helper;
using Quasaren.Core.IO;
using Quasaren.Core.Resources;
using Quasaren.Core.Web;
using ExceptionLoggerResx = Quasaren.Core.Resources.ExceptionLogger;

namespace Quasaren.Core.Exceptions
{
    /// <summary>
    /// Summary description for ExceptionLogger.
    /// </summary>
    public static class ExceptionLogger
    {
        #region Private Fields

        private const string ExceptionFileExtention = ".exception";
        /// <summary>
        /// Kept in a static field so each binding adds this same delegate; binding twice subscribes
        /// it twice and publishes each unhandled exception twice.
        /// </summary>
        private static UnhandledExceptionEventHandler _unhandledExceptionHandler = PublishUnhandledException;

        #endregion

        #region Public Properties

        #endregion

        #region Public Methods

        /// <summary>
        /// sets UnhandledException event to report exception this appiication domain
        /// </summary>
        public static void BindAppDomainUnhandledException()
        {
            AppDomain.CurrentDomain.UnhandledException += _unhandledExceptionHandler;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Turns the event payload into an Exception before publishing: missing arguments become a
        /// generic exception, and a non-Exception object is wrapped with its type and ToString
        /// text.
        /// </summary>
        private static void PublishUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex;
            if (e == null || e.ExceptionObject == null)
            {
                ex = new Exception("An unspecifed exception occured");
            }
            else
            {
                if (!(e.ExceptionObject is Exception))
                {
                    ex = new Exception("An exception of unproper type was caught (type = " + e.ExceptionObject.GetType() + "; ToString = " + e.ExceptionObject + ")");
                }
                else
                {
                    ex = e.ExceptionObject as Exception;
                }
            }
            Publish(ex);
        }

        /// <summary>
        /// The Publish overloads chain toward the five-argument version, each filling the next
        /// parameter with null; the last one passes an empty publish directory.
        /// </summary>
        public static void Publish(Exception ex)
        {
            Publish(ex, null);
        }

        public static void Publish(Exception ex, string prefix)
        {
            Publish(ex, prefix, null);
        }

        public static void Publish(Exception ex, string prefix, string details)
        {
            Publish(ex, prefix, details, null);
        }

        public static void Publish(Exception ex, string prefix, string details, string askerUrl)
        {
            Publish(ex, prefix, details, askerUrl, string.Empty);
        }

        /// <summary>
        /// Prefix, details and URL are defaulted so that none of them reaches the XML builder as
        /// null. A serialization failure goes only to the event log, and no channel runs.
        /// </summary>
        public static void Publish(Exception ex, string prefix, string details, string askerUrl, string defaultPublishDirectory)
        {
            //init
            prefix = prefix ?? ExceptionsResx.DefaultPrefix;
            details = details ?? string.Empty;
            askerUrl = askerUrl ?? string.Empty;

            StringBuilder sb = new StringBuilder();
            string exceptionXml = string.Empty;
            // This flag clears only after the XML has been fully built, which is what allows the
            // channels to run.
            bool shouldBreakOut = true;

            //serialize object
            try
            {
                BuildExceptionStringXml(sb, ex, askerUrl, details, prefix);
                exceptionXml = sb.ToString();
                shouldBreakOut = false;
            }
            catch (Exception serializationException)
            {
                // The event log entry gets no directory or file name because nothing has been
                // written yet.
                PublishToEventLog(serializationException, ex, prefix, string.Empty, string.Empty);
            }

            //publish exception in various channels
            if (!shouldBreakOut)
            {
                //file
                LogExceptionInFile(ex, prefix, defaultPublishDirectory, exceptionXml);

                //email
                LogExceptionInEmail(ex, prefix, defaultPublishDirectory, exceptionXml);

                //TraceLogger
                LogExceptionInTraceLogger(ex, prefix, defaultPublishDirectory, exceptionXml);
            }
        }

        /// <summary>
        /// Unlike Publish, the GetXmlVersion overloads default missing values to empty strings, not
        /// the default prefix. Errors from building the XML reach the caller.
        /// </summary>
        public static string GetXmlVersion(Exception ex)
        {
            return GetXmlVersion(ex, string.Empty);
        }

        public static string GetXmlVersion(Exception ex, string prefix)
        {
            return GetXmlVersion(ex, prefix, string.Empty);
        }

        public static string GetXmlVersion(Exception ex, string prefix, string details)
        {
            return GetXmlVersion(ex, prefix, details, string.Empty);
        }

        public static string GetXmlVersion(Exception ex, string prefix, string details, string askerUrl)
        {
            StringBuilder sb = new StringBuilder();
            BuildExceptionStringXml(sb, ex, askerUrl, details, prefix);
            return sb.ToString();
        }

        /// <summary>
        /// Last-resort channel: builds a plain-text report naming both the original exception and
        /// the one raised while logging it. It creates the event source if needed and writes an
        /// Error entry, swallowing any failure so logging never throws.
        /// </summary>
        private static void PublishToEventLog(Exception exWhileLogging, Exception ex, string prefix, string baseDir, string filename)
        {
            string source = ConfiguratorControler.ApplicationFriendlyName;
            string logName = Strings.Application;

            //build exception xml
            StringBuilder sb = new StringBuilder();
            sb.Append(prefix);
            sb.AppendLine(Strings.Exception);
            sb.AppendLine();
            sb.AppendLine(ExceptionsResx.AnUnhandledExceptionOccuredWhileAttemptingToLogAnException);
            sb.AppendLine();
            sb.AppendLine(ExceptionsResx.TheExceptionThatWeWereTryingToLog);
            sb.AppendLine(ex == null ? string.Empty : ex.ToString());
            sb.AppendLine();
            sb.AppendLine(ExceptionsResx.UnhandledException);
            sb.AppendLine(exWhileLogging == null ? string.Empty : exWhileLogging.ToString());
            sb.AppendLine();
            sb.AppendLine(ExceptionsResx.Watch);
            sb.Append(ExceptionsResx.BaseDir);
            // The directory and file name describe where the file channel was writing when it
            // failed; they are empty for the other callers.
            sb.AppendLine(baseDir ?? string.Empty);
            sb.Append(ExceptionsResx.FileName);
            sb.AppendLine(filename ?? string.Empty);

            //log
            try
            {
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, logName);
                }
                EventLog.WriteEntry(source, sb.ToString(), EventLogEntryType.Error);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Has the formatter write the exception XML into a memory stream and then appends that
        /// text to sb, together with the URL, details and prefix.
        /// </summary>
        private static void BuildExceptionStringXml(StringBuilder sb, Exception ex, string askerUrl, string details, string prefix)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    //write xml
                    XmlAttributeFormatter formatter = new XmlAttributeFormatter(writer, ex);
                    // These values are stored under resource-defined keys, so the key names in the
                    // XML come from the resources.
                    formatter.QuasarenAdditionalInfo[ExceptionLoggerResx.Url] = askerUrl;
                    formatter.QuasarenAdditionalInfo[ExceptionLoggerResx.Details] = details;
                    formatter.QuasarenAdditionalInfo[ExceptionLoggerResx.Prefix] = prefix;
                    // Subscribed before Format runs, so the HTTP context description is written
                    // into the header of this document.
                    formatter.AppendingToHeader += AppendHttpContextToHeader;
                    formatter.Format();

                    //get xml
                    formatter.Writer.Close();
                    stream.Position = 0;

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        sb.Append(reader.ReadToEnd());
                    }
                }
            }
        }

        /// <summary>
        /// Assumes the formatter raises this event with XmlEditingEventArgs and writes the HTTP
        /// context through its XML writer. Problems hit during that write are gathered in its list.
        /// </summary>
        private static void AppendHttpContextToHeader(object sender, EventArgs e)
        {
            HttpContextHelper.WriteHttpContextDescription(((XmlEditingEventArgs)e).XmlWriter, ((XmlEditingEventArgs)e).ExceptionWhileLoggingList);
        }

        /// <summary>
        /// Skipped only when a file section exists and is disabled, so a missing section still
        /// writes the file.
        /// </summary>
        private static void LogExceptionInFile(Exception ex, string prefix, string defaultPublishDirectory, string exceptionXml)
        {
            FileHandlerProperties fileProperties = ExceptionHandlingConfigSection.Default.File;
            if (fileProperties != null && !fileProperties.IsEnabled)
                return;

            //get filename
            string filename = string.Format(ExceptionsResx.ExceptionFilenameFormat, prefix, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fffff"), RandomHelper.Next().ToString());

            //save the xml
            string baseDir = string.Empty;
            // If writing fails, the event log gets whatever base directory the helper had set
            // before failing, or an empty string.
            try
            {
                DiagnosticHelper.WriteLogFile(defaultPublishDirectory, filename, exceptionXml, false, MaxExceptionFileSize, CleanFileProbability, out baseDir);
            }
            catch (Exception exWhileLogging)
            {
                //fall back on event log (very rare)
                PublishToEventLog(exWhileLogging, ex, prefix, baseDir, filename);
            }
        }

        /// <summary>
        /// Size limit in bytes: the configured megabytes when greater than 0, otherwise the
        /// default. A configured 0 or a negative value falls back to the default.
        /// </summary>
        private static long MaxExceptionFileSize
        {
            get
            {
                FileHandlerProperties fileProperties = ExceptionHandlingConfigSection.Default.File;
                if (fileProperties != null && fileProperties.MbMaxSizeLong > 0)
                    return ByteUnit.MegaByteToByte(fileProperties.MbMaxSizeLong);
                return ByteUnit.MegaByteToByte(FileHandlerProperties.DefaultMaxExceptionMegaByteFileSize);
            }
        }

        /// <summary>
        /// Accepts configured values from 0 to 100 inclusive; for example, 150 or -1 falls back to
        /// the default.
        /// </summary>
        private static int CleanFileProbability
        {
            get
            {
                //take clean file probbility
                FileHandlerProperties fileProperties = ExceptionHandlingConfigSection.Default.File;
                if (fileProperties != null && fileProperties.CleanFileProbabilityInt >= 0 && fileProperties.CleanFileProbabilityInt <= 100)
                    return fileProperties.CleanFileProbabilityInt;
                return FileHandlerProperties.DefaultCleanFileProbability;
            }
        }

        /// <summary>
        /// Unlike the file channel, runs only when an email section exists and is enabled. The
        /// subject uses the file name format, but with its own timestamp and random number.
        /// </summary>
        private static void LogExceptionInEmail(Exception ex, string prefix, string defaultPublishDirectory, string exceptionXml)
        {
            EmailHandlerProperties emailProperties = ExceptionHandlingConfigSection.Default.EMail;
            if (emailProperties != null && emailProperties.IsEnabled)
            {
                try
                {
                    //get filename
                    string filename = string.Format(ExceptionsResx.ExceptionFilenameFormat, prefix, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fffff"), RandomHelper.Next().ToString());

                    //body
                    string body = GetEmailBody(ex);

                    //get one of prefered server mailAddress and Pass
                    string from = string.IsNullOrEmpty(emailProperties.From) ? "App Exceptions <exceptions@mailer.example>" : emailProperties.From;

                    //build message
                    MailMessage mailMessage = new MailMessage(from, emailProperties.To, filename, body);
                    if (!string.IsNullOrEmpty(emailProperties.CC))
                        mailMessage.CC.Add(emailProperties.CC);
                    if (!string.IsNullOrEmpty(emailProperties.Bcc))
                        mailMessage.Bcc.Add(emailProperties.Bcc);
                    mailMessage.IsBodyHtml = true;
                    // Priority is high only when the configuration says so; otherwise it is
                    // normal.
                    mailMessage.Priority = emailProperties.IsHighPriorityBool ? MailPriority.High : MailPriority.Normal;

                    //build attachment
                    using (mailMessage)
                    using (MemoryStream attachmentXml = new MemoryStream(Encoding.UTF8.GetBytes(exceptionXml)))
                    {
                        Attachment attach = new Attachment(attachmentXml, filename);
                        attach.ContentType.CharSet = "UTF-8";
                        attach.ContentType.MediaType = "text/xml";
                        mailMessage.Attachments.Add(attach);

                        //send message
                        using (SmtpClient client = new SmtpClient(emailProperties.SmtpServer))
                            client.Send(mailMessage);
                    }
                }
                catch (Exception exWhileLogging)
                {
                    //fall back on event log (very rare)
                    PublishToEventLog(exWhileLogging, ex, prefix, string.Empty, string.Empty);
                }
            }
        }

        /// <summary>
        /// Converts each line break into an HTML break plus the original line break, because the
        /// body is sent as HTML.
        /// </summary>
        private static string GetEmailBody(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            GetEmailBody(ex, sb);
            string body = sb.ToString().Replace(Environment.NewLine, @"<br />" + Environment.NewLine);
            return body;
        }

        /// <summary>
        /// Recurses into the inner exception first, so the body lists causes from innermost to
        /// outermost; for A wrapping B, B's message and stack trace come before A's.
        /// </summary>
        private static void GetEmailBody(Exception ex, StringBuilder sb)
        {
            if (ex.InnerException != null)
            {
                GetEmailBody(ex.InnerException, sb);
            }
            sb.AppendLine(@"<strong>Exception message : </strong>");
            sb.AppendLine(ex.Message);
            sb.AppendLine();

            sb.AppendLine(@"<strong>Stack Trace : </strong>");
            sb.AppendLine(ex.StackTrace);
            sb.AppendLine();
            sb.AppendLine();
        }

        /// <summary>
        /// Runs only when a trace logger section exists and is enabled, and reuses the XML already
        /// built.
        /// </summary>
        private static void LogExceptionInTraceLogger(Exception ex, string prefix, string defaultPublishDirectory, string exceptionXml)
        {
            TraceLoggerHandlerProperties traceProperties = ExceptionHandlingConfigSection.Default.TraceLogger;
            if (traceProperties != null && traceProperties.IsEnabled)
            {
                Diagnostics.TraceLogger.LogException(ex, prefix, exceptionXml);
            }
        }

        #endregion
    }
}
