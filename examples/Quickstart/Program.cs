/*
 * Runs three library features in turn and prints what each produced. First it validates an Order
 * against a chain of rules and lists every failure. Next it traces two nested timed sections into
 * a Logs folder under the application's base directory. Then it publishes one exception into an
 * Exceptions folder and lists the files there. Last it reads the Logs folder back and prints it as
 * an indented tree. Both folders are deleted first, so the output shows only this run.
 */
using System;
using System.IO;
using System.Threading;
using Quasaren.Core.Business.Extensions;
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Validation;
using Quasaren.Core.Business.Validation.Asserter;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Exceptions;

namespace Quickstart
{
    public class Order
    {
        public string Customer { get; set; }
        public int Quantity { get; set; }
        public string Mail { get; set; }
    }

    public static class Program
    {
        /// <summary>
        /// The trace tree is read last, after a one-second pause, because a timer writes the log
        /// files rather than the logging calls themselves.
        /// </summary>
        public static void Main()
        {
            // Validation: one failure per broken rule.
            ValidationStatus status = Asserts<Order>.CreateRule(Assertion.NotNull)
                .NotNullNorEmpty(o => o.Customer)
                .IsInRange(o => o.Quantity, 1, 10)
                .IsValidEmail(o => o.Mail)
                .Validate(new Order { Customer = "", Quantity = 12, Mail = "nobody" });
            Console.WriteLine("Validation failures:");
            foreach (Error error in status.Errors)
                Console.WriteLine("  " + error.PropertyName + ": " + error.Message);

            // Tracing in nested contexts, written to Logs/ by the writer's timer.
            string logs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            // Deleting earlier logs keeps old runs out of the tree that is read back at the end.
            if (Directory.Exists(logs))
                Directory.Delete(logs, true);
            // The inner using block is disposed before the outer one, so CheckStock opens and
            // closes inside PlaceOrder.
            using (new TraceTimer("PlaceOrder", SectionKind.Method))
            {
                TraceLogger.LogMessage("order received");
                using (new TraceTimer("CheckStock", SectionKind.Method))
                {
                    TraceLogger.LogMessage("12 chairs asked, 10 in stock");
                }
            }

            // Exception publishing: one XML file per exception.
            string published = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Exceptions");
            if (Directory.Exists(published))
                Directory.Delete(published, true);
            // The folder is recreated empty, so the listing below shows only the file that this
            // call publishes.
            Directory.CreateDirectory(published);
            ExceptionLogger.Publish(new InvalidOperationException("Not enough stock"), "ORDER", "quickstart", null, published);
            foreach (string file in Directory.GetFiles(published))
                Console.WriteLine("Exception file: " + Path.GetFileName(file));

            // Reading the trace log back as a tree, once the writer has written it.
            Thread.Sleep(1000);
            Console.WriteLine("Trace tree:");
            Print(ServiceFactory.Trace.GetBaseTraceEntityListFromFile(new GetBaseTraceEntityListFromFileArgs(logs)), "  ");
        }

        /// <summary>
        /// Walks the trace tree depth first and indents each level by two more spaces. A timed
        /// section prints its section and seconds to three decimals (a Took of 0.0126 prints as
        /// 0.013). A message prints its text, and any other kind prints its type name.
        /// </summary>
        private static void Print(BaseTraceEntityList traces, string indent)
        {
            foreach (BaseTraceEntity trace in traces)
            {
                var time = trace as TraceTimeEntity;
                var message = trace as TraceMessageEntity;
                Console.WriteLine(indent + (time != null ? "[" + time.Section + " " + time.Took.ToString("0.000") + " s]"
                    : message != null ? "message: " + message.Text : trace.GetType().Name));
                Print(trace.InnerTraces, indent + "  ");
            }
        }
    }
}
