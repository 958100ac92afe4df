/*
 * Tests ExceptionLogger's publishing channels and the XML it produces. Publish turns an exception
 * into an XML document with a Head section and an Exception section that nests inner exceptions.
 * It saves that document as a file and adds a trace record. When the file can't be written, it
 * reports to the event log, and the enabled mail channel sends the same XML. Tests sharing the
 * temporary folder count files before and after, and tests touching global state restore it in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Configuration;
using Quasaren.Core.Exceptions;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class ExceptionTests : TestBase
    {
        /// <summary>
        /// Throws and catches for real, so the returned exception has a stack trace and an inner
        /// ArgumentException.
        /// </summary>
        private static Exception Thrown()
        {
            try
            {
                try
                {
                    throw new ArgumentException("bad argument");
                }
                catch (Exception inner)
                {
                    throw new InvalidOperationException("it failed", inner);
                }
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        private static string NewDirectory()
        {
            // A fresh folder per test keeps file counts free of other runs' output.
            string dir = Path.Combine(Path.GetTempPath(), "qc-ex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void PublishWritesOneXmlFilePerExceptionAndATraceRecord()
        {
            // Cleared first so WaitFor(2) returns just the two records published here.
            TraceLog.Clear();
            string dir = NewDirectory();

            ExceptionLogger.Publish(Thrown(), "ORD", "placing order", "http://shop/order", dir);
            ExceptionLogger.Publish(new Exception("second"), "ORD", null, null, dir);

            string[] files = Directory.GetFiles(dir);
            Assert.Equal(2, files.Length);
            // Each name is the prefix, a timestamp down to five fractional digits and a number,
            // with the .exception extension.
            Assert.All(files, f => Assert.Matches(@"ORD_\d{4}-\d{2}-\d{2}-\d{2}-\d{2}-\d{2}-\d{5}_\d+\.exception$", f));

            // The larger file is the one carrying an inner exception, the URL and the details.
            XElement logged = XElement.Load(files.OrderBy(f => new FileInfo(f).Length).Last());
            Assert.Equal("LoggedException", logged.Name.LocalName);
            XElement head = logged.Element("Head");
            Assert.NotNull(head.Element("BaseContext").Attribute("MachineName"));
            XElement info = head.Element("AdditionalInformation");
            Assert.Equal("http://shop/order", info.Attribute("URL").Value);
            Assert.Equal("placing order", info.Attribute("Details").Value);
            // The prefix passed to Publish is stored in the Exception_ attribute.
            Assert.Equal("ORD", info.Attribute("Exception_").Value);
            Assert.NotNull(head.Element("HttpContext").Element("HttpRequest"));
            XElement exception = logged.Element("Exception");
            Assert.Equal("it failed", exception.Attribute("Message").Value);
            Assert.StartsWith(typeof(InvalidOperationException).FullName, exception.Attribute("ExceptionType").Value);
            Assert.Equal("bad argument", exception.Element("InnerException").Attribute("Message").Value);

            var traced = TraceLog.WaitFor(2).OfType<FlatTraceExceptionEntity>().ToList();
            // Messages are joined innermost first with " ; ", so bad argument comes before it
            // failed.
            Assert.Equal(new[] { "bad argument ; it failed", "second" }, traced.Select(t => t.Messages));
            Assert.Contains("LoggedException", traced[0].Content);
        }

        [Fact]
        public void WhenTheFileCantBeWrittenTheEventLogGetsTheReport()
        {
            // Mono writes event log entries as files in the folder MONO_EVENTLOG_TYPE names.
            string eventLog = NewDirectory();
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLog);
            string aFile = Path.GetTempFileName();

            // The directory lies beneath a plain file, so it can't be created and the report must
            // go to the event log.
            ExceptionLogger.Publish(new Exception("nowhere to go"), "EVT", null, null, Path.Combine(aFile, "sub"));

            // Single requires exactly one entry, and it must name both the message and the prefix.
            string entry = File.ReadAllText(Directory.GetFiles(eventLog, "*.log", SearchOption.AllDirectories).Single());
            Assert.Contains("nowhere to go", entry);
            Assert.Contains("EVT", entry);
        }

        [Fact]
        public void WithoutADirectoryTheFileGoesToTheTemporaryFolder()
        {
            // The fallback folder is shared with other tests and earlier runs, hence the count
            // before and after.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfiguratorControler.TemporaryFilesDirectory);
            int before = Directory.Exists(dir) ? Directory.GetFiles(dir, "NODIR_*").Length : 0;
            ExceptionLogger.Publish(new Exception("no dir"), "NODIR");
            Assert.Equal(before + 1, Directory.GetFiles(dir, "NODIR_*").Length);
        }

        [Fact]
        public void AnUnhandledExceptionIsPublishedOnceBound()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfiguratorControler.TemporaryFilesDirectory);
            // Counts only files holding this test's message, since other unhandled-exception files
            // may share the EX_ prefix.
            Func<int> published = () => Directory.Exists(dir) ? Directory.GetFiles(dir, "EX_*").Count(f => File.ReadAllText(f).Contains("escaped everyone")) : 0;
            int before = published();
            ExceptionLogger.BindAppDomainUnhandledException();

            // Raises the AppDomain's event as the runtime does for an exception nobody caught.
            var raise = (UnhandledExceptionEventHandler)typeof(AppDomain).GetField("UnhandledException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            // The false argument marks the runtime as not terminating.
            raise(AppDomain.CurrentDomain, new UnhandledExceptionEventArgs(new Exception("escaped everyone"), false));

            Assert.Equal(before + 1, published());
        }

        /// <summary>
        /// Its Message field hides the inherited property, so the writer meets the same name twice.
        /// </summary>
        public class CodedException : Exception
        {
            public CodedException() : base("coded") { }
            public new string Message = "field";
            public int Code { get { return 7; } }
        }

        [Fact]
        public void PropertiesAndFieldsAreWrittenAndARepeatedNameGetsANumber()
        {
            // The property keeps the name Message, and the hiding field, a repeated name, becomes
            // Message_0.
            XElement exception = XElement.Parse(ExceptionLogger.GetXmlVersion(new CodedException())).Element("Exception");
            Assert.Equal("coded", exception.Attribute("Message").Value);
            Assert.Equal("field", exception.Attribute("Message_0").Value);
            Assert.Equal("7", exception.Attribute("Code").Value);
        }

        [Fact]
        public void TheDescriptionNamesTheExceptionType()
        {
            string xml = ExceptionLogger.GetXmlVersion(new InvalidOperationException("described"));
            Assert.Contains("System.InvalidOperationException", XElement.Parse(xml).Element("Exception").Attribute("Description").Value);
        }

        [Fact]
        public void InsideAnHttpRequestTheHeadDescribesIt()
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // A request for /shop with query item=42 and a real response, so the Head can describe
            // the request, the response and the cache.
            var context = new HttpContext(new HttpRequest("", "http://localhost/shop", "item=42"), new HttpResponse(new StringWriter()));
            HttpContext.Current = context;
            context.Cache.Insert("basket", 3);
            try
            {
                XElement http = XElement.Parse(ExceptionLogger.GetXmlVersion(new Exception("web"))).Element("Head").Element("HttpContext");
                Assert.Equal("42", http.Element("HttpRequest").Element("QueryString").Attribute("item").Value);
                Assert.NotNull(http.Element("Response"));
                // Each cache entry becomes an element named by its key, with an attribute of the
                // same name holding the value.
                Assert.Equal("3", http.Element("Cache").Element("basket").Attribute("basket").Value);
            }
            finally
            {
                // The cache outlives the context, so the entry is removed for the tests that
                // follow.
                context.Cache.Remove("basket");
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void TheMailChannelSendsTheXmlAttached()
        {
            // The mail channel is switched on in the default section only for this test and
            // switched off again in finally.
            var mail = ExceptionHandlingConfigSection.Default.EMail;
            mail.Enabled = "true";
            try
            {
                // A local SMTP listener on port 2525 captures what the logger sends.
                using (var server = LocalServer.Smtp(2525))
                {
                    ExceptionLogger.Publish(new Exception("mailed"), "MAIL", null, null, NewDirectory());
                    string received = server.WaitForMessages(1);
                    Assert.Contains("To: ops@example.org", received);
                    // The subject starts with the prefix and an underscore, like the file names.
                    Assert.Contains("Subject: MAIL_", received);
                    Assert.Contains("text/xml", received);
                    Assert.Contains("mailed", received);
                }
            }
            finally
            {
                mail.Enabled = "false";
            }
        }
    }
}
