/*
 * Tests drive the tracing path from start to finish. TraceLogger and TraceTimer write records into
 * a log file, the TraceLog helper waits for them and reads them back flat, and
 * ServiceFactory.Trace rebuilds them as a tree nested by context id. Each test first calls
 * TraceLog.Clear, so the count given to WaitFor covers only that test's own records.
 * LoggerConfigSection.Default and the Trace listeners are static and shared, so tests that change
 * them put them back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Quasaren.Core.Business.Extensions;
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Diagnostics.ConfigModels;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class TracingTests : TestBase
    {
        /// <summary>
        /// Plain object for LogObject; its serialized description must contain the Label value
        /// "box".
        /// </summary>
        public class Parcel
        {
            public string Label { get; set; }
            public int Weight { get; set; }
        }

        [Fact]
        public void EveryKindOfRecordIsWrittenToTheLogFileAndReadBackTyped()
        {
            TraceLog.Clear();
            // Until LeaveCurrentContext, records carry a context id built from "7", and each
            // message context must start with "7-".
            TraceLogger.EnterNewContext("Order", "7", SectionKind.Method);
            TraceLogger.LogMessage("hello");
            TraceLogger.LogMethod("OrderService", "Place");
            TraceLogger.LogInputParameters("<p/>");
            TraceLogger.LogMethodOutput("<r/>", "<o/>");
            TraceLogger.LogObject("parcel", new Parcel { Label = "box", Weight = 3 });
            // The inner exception's message comes first in the logged Messages ("inner ; outer"),
            // and the third argument is stored unchanged as Content.
            TraceLogger.LogException(new InvalidOperationException("outer", new ArgumentException("inner")), "EX", "<LoggedException/>");
            TraceLogger.LogSql("Data Source=db;Password=secret", "select 1");
            TraceLogger.LogSql("Data Source=db;Bogus Key=1;Pwd=hidden", "select 2");
            TraceLogger.LogSession("10.0.0.1", "S1");
            // This session goes through the service rather than the logger, so its Context "7" and
            // SessionContext "cart" come from the entity passed in and not from the current trace
            // context.
            ServiceFactory.Trace.TraceSession(new TraceSessionArgs(new FlatTraceSessionEntity("7", DateTime.Now, "10.0.0.2", "S2", "cart")));
            TraceLogger.LogGenerator("gen");
            // An empty using block still writes exactly one Time record for the section "Timed"
            // when the timer is disposed.
            using (new TraceTimer("Timed", SectionKind.Method)) { }
            TraceLogger.LeaveCurrentContext();

            List<BaseFlatTraceEntity> records = TraceLog.WaitFor(12);

            // Distinct keeps first-seen order, so this fixes both the set of titles and the order
            // in which the kinds were written.
            Assert.Equal(new[] { "Message", "Method", "Input Parameters", "Output", "Object", "Exception", "Sql", "Session", "Generator", "Time" },
                records.Select(r => r.Title).Distinct());
            Assert.Single(Directory.GetFiles(TraceLog.Directory, "Log_*.nmslog"));
            // The file name holds five numeric fields, and the last one must end in 0.
            Assert.Matches(@"Log_\d{4}-\d{2}-\d{2}-\d{2}-\d0\.nmslog$", Directory.GetFiles(TraceLog.Directory)[0]);
            Assert.Equal("hello", records.OfType<FlatTraceMessageEntity>().Single().Text);
            Assert.Equal("Place", records.OfType<FlatTraceMethodEntity>().Single().MethodName);
            var exception = records.OfType<FlatTraceExceptionEntity>().Single();
            Assert.Equal("inner ; outer", exception.Messages);
            Assert.Equal("<LoggedException/>", exception.Content);
            var sql = records.OfType<FlatTraceSqlEntity>().First();
            Assert.DoesNotContain("secret", sql.ConnectionString);
            Assert.Equal("select 1", sql.Sql);
            Assert.Equal("Data Source=db;Bogus Key=1;Pwd=*****", records.OfType<FlatTraceSqlEntity>().Last().ConnectionString);
            var session = records.OfType<FlatTraceSessionEntity>().Last();
            Assert.Equal(new[] { "7", "cart" }, new[] { session.Context, session.SessionContext });
            Assert.Contains("box", records.OfType<FlatTraceObjectEntity>().Single().XmlDescription);
            Assert.Equal("Timed", Assert.Single(records.OfType<FlatTraceTimeEntity>()).Section);
            Assert.All(records.OfType<FlatTraceMessageEntity>(), r => Assert.StartsWith("7-", r.Context));
        }

        [Fact]
        public async Task RecordsLoggedFromSeveralThreadsAtOnceAreAllWritten()
        {
            TraceLog.Clear();
            // Each of the 4 tasks logs 500 texts of the form "t/i". All 2000 are distinct, so a
            // distinct count of 2000 shows that no record was lost by concurrent writes.
            await Task.WhenAll(Enumerable.Range(0, 4).Select(t => Task.Run(() =>
            {
                for (int i = 0; i < 500; i++)
                    TraceLogger.LogMessage(t + "/" + i);
            })).ToArray());

            Assert.Equal(2000, TraceLog.WaitFor(2000).OfType<FlatTraceMessageEntity>().Select(m => m.Text).Distinct().Count());
        }

        [Fact]
        public void RecordsReadBackAsATreeNestedByContextId()
        {
            TraceLog.Clear();
            // The timer writes its record on dispose, after the message inside it. The tree must
            // still put the message under "inner", so nesting follows context ids, not file order.
            using (new TraceTimer("outer", SectionKind.Method))
            {
                // A context that is entered and left with nothing logged writes no record, so it
                // must not show up in the tree.
                TraceLogger.EnterNewContext("untimed", "9", SectionKind.Method);
                TraceLogger.LeaveCurrentContext();
                using (new TraceTimer("inner", SectionKind.Method))
                {
                    TraceLogger.LogMessage("deep");
                }
            }
            // Three records: the outer timer, the inner timer and the message "deep".
            TraceLog.WaitFor(3);

            BaseTraceEntityList tree = ServiceFactory.Trace.GetBaseTraceEntityListFromFile(new GetBaseTraceEntityListFromFileArgs(TraceLog.Directory));

            var outer = Assert.IsType<TraceTimeEntity>(Assert.Single(tree));
            Assert.Equal("outer", outer.Section);
            // Levels count depth from 1: outer is 1, inner 2, and the message 3.
            Assert.Equal(1, outer.Level);
            var inner = Assert.IsType<TraceTimeEntity>(Assert.Single(outer.InnerTraces));
            Assert.Equal("inner", inner.Section);
            Assert.StartsWith(outer.Context + "-", inner.Context);
            var message = Assert.IsType<TraceMessageEntity>(Assert.Single(inner.InnerTraces));
            Assert.Equal("deep", message.Text);
            Assert.Equal(3, message.Level);
        }

        [Fact]
        public void RecordsSharingAContextAllStayInTheTree()
        {
            TraceLog.Clear();
            TraceLogger.EnterNewContext("Batch", "b42", SectionKind.Method);
            TraceLogger.LogMethod("BatchService", "Run");
            TraceLogger.LogMessage("started");
            TraceLogger.LogGenerator("gen");
            // Leaving with a duration writes a Time record, which gives four records: method,
            // message, generator and time.
            TraceLogger.LeaveCurrentContext(TimeSpan.FromSeconds(1));
            TraceLog.WaitFor(4);

            BaseTraceEntityList tree = ServiceFactory.Trace.GetBaseTraceEntityListFromFile(new GetBaseTraceEntityListFromFileArgs(TraceLog.Directory));

            // Of the records in context "b42", the message becomes the child of the method record,
            // and the generator and time records stay top-level siblings with no children.
            Assert.Equal(new[] { typeof(TraceMethodEntity), typeof(TraceGeneratorEntity), typeof(TraceTimeEntity) }, tree.Select(t => t.GetType()));
            Assert.Equal("started", Assert.IsType<TraceMessageEntity>(Assert.Single(tree[0].InnerTraces)).Text);
            Assert.Empty(tree[1].InnerTraces);
            Assert.Empty(tree[2].InnerTraces);
        }

        [Fact]
        public void AContextWithoutARecordStandsInTheTreeAsItsPlaceholder()
        {
            TraceLog.Clear();
            // No id is given and no record is written for this context itself, so the reader adds
            // a node whose Context is "Unknown" to hold its children.
            TraceLogger.EnterNewContext("Nightly", SectionKind.Method);
            TraceLogger.LogMessage("nightly start");
            using (new TraceTimer("Step", SectionKind.Method))
            {
                TraceLogger.LogMessage("step done");
            }
            TraceLogger.LeaveCurrentContext();
            TraceLog.WaitFor(3);

            BaseTraceEntityList tree = ServiceFactory.Trace.GetBaseTraceEntityListFromFile(new GetBaseTraceEntityListFromFileArgs(TraceLog.Directory));

            BaseTraceEntity nightly = Assert.Single(tree);
            Assert.Equal("Unknown", nightly.Context);
            Assert.Equal("nightly start", Assert.IsType<TraceMessageEntity>(nightly.InnerTraces[0]).Text);
            var step = Assert.IsType<TraceTimeEntity>(nightly.InnerTraces[1]);
            Assert.Equal(2, nightly.InnerTraces.Count);
            Assert.Equal("step done", Assert.IsType<TraceMessageEntity>(Assert.Single(step.InnerTraces)).Text);
        }

        [Fact]
        public void CompressedBlocksAreReadBack()
        {
            TraceLog.Clear();
            // "true" turns on compression for the shared default settings. The finally block
            // resets it to null so later tests write plain records.
            LoggerConfigSection.Default.File.Compression = "true";
            try
            {
                TraceLogger.LogMessage("packed");
                Assert.Equal("packed", ((FlatTraceMessageEntity)Assert.Single(TraceLog.WaitFor(1))).Text);
                Assert.Contains("<CompressedLogEntity>", File.ReadAllText(Directory.GetFiles(TraceLog.Directory).Single()));
            }
            finally
            {
                LoggerConfigSection.Default.File.Compression = null;
            }
        }

        [Fact]
        public void AMissingLogDirectoryReadsAsAnEmptyList()
        {
            // A directory that doesn't exist gives an empty list rather than an exception.
            Assert.Empty(ServiceFactory.Trace.GetBaseFlatTraceEntityListFromFile(new GetBaseFlatTraceEntityListFromFileArgs(Path.Combine(TraceLog.Directory, "none"))));
        }

        [Fact]
        public void NothingIsWrittenWhileShouldLogIsFalse()
        {
            TraceLog.Clear();
            // AppSetting overrides "ShouldLog" only inside the using block. A single "shown"
            // record proves "hidden" was never written.
            using (new AppSetting("ShouldLog", "false"))
            {
                TraceLogger.LogMessage("hidden");
            }
            TraceLogger.LogMessage("shown");
            Assert.Equal("shown", ((FlatTraceMessageEntity)Assert.Single(TraceLog.WaitFor(1))).Text);
        }

        [Fact]
        public void WithDebugOnRecordsAlsoGoToSystemDiagnosticsTrace()
        {
            // Captures System.Diagnostics.Trace output in memory. The listener is removed in the
            // finally block because Trace.Listeners is process-wide.
            var output = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(output);
            System.Diagnostics.Trace.Listeners.Add(listener);
            LoggerConfigSection.Default.Debug.Enabled = "true";
            try
            {
                TraceLogger.LogMessage("to the console");
                TraceLogger.LogSql("Data Source=db", "select 2");
            }
            finally
            {
                LoggerConfigSection.Default.Debug.Enabled = "false";
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
            // Flushes before reading so that everything the listener wrote has reached the
            // StringWriter.
            listener.Flush();
            Assert.Contains("*** Log Message *** Title: Message", output.ToString());
            Assert.Contains("-- Message : to the console", output.ToString());
            Assert.Contains("-- Sql : select 2", output.ToString());
        }
    }
}
