/*
 * Tests services that ServiceHelper resolves, each call of which is traced to log files that
 * TraceLog reads back. The tests also cover the configuration switch for exception records, the
 * time record of a method call, and the choice of manager for each method. Which and Archive both
 * ask CreateManager for a DefaultOrderManager, passing their own method, yet the tests expect
 * "sql" and "file", so the type used is picked per method outside this code.
 */
using System;
using System.Linq;
using System.Reflection;
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Manager;
using Quasaren.Core.Business.Services;
using Quasaren.Core.Diagnostics.ConfigModels;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class ServiceTests : TestBase
    {
        public interface IOrderContract : IBaseContract
        {
            int Add(int a, int b, out string text);

            void Fail(string why);

            string Which();

            string Archive();
        }

        public class OrderService : BaseService, IOrderContract
        {
            public int Add(int a, int b, out string text)
            {
                text = "sum";
                return a + b;
            }

            public void Fail(string why)
            {
                throw new InvalidOperationException(why);
            }

            public string Which()
            {
                // GetCurrentMethod identifies the calling method so that CreateManager can choose
                // the manager configured for it. Archive calls Which on its manager but still gets
                // the manager chosen for Archive.
                return CreateManager<IOrderContract, DefaultOrderManager>(MethodBase.GetCurrentMethod()).Which();
            }

            public string Archive()
            {
                return CreateManager<IOrderContract, DefaultOrderManager>(MethodBase.GetCurrentMethod()).Which();
            }
        }

        public class DefaultOrderManager : BaseManager, IOrderContract
        {
            public int Add(int a, int b, out string text) { text = null; return 0; }
            public void Fail(string why) { }
            public string Archive() { return null; }
            /// <summary>
            /// Virtual so the SQL and file managers can each return their own name.
            /// </summary>
            public virtual string Which() { return "default"; }
        }

        public class SqlOrderManager : DefaultOrderManager
        {
            public override string Which() { return "sql"; }
        }

        public class FileOrderManager : DefaultOrderManager
        {
            public override string Which() { return "file"; }
        }

        public interface IOtherContract : IBaseContract
        {
        }

        public class OtherManager : BaseManager, IOtherContract
        {
        }

        [Fact]
        public void EveryCallOfAResolvedServiceIsTraced()
        {
            TraceLog.Clear();
            IOrderContract service = ServiceHelper.ResolveService<IOrderContract, OrderService>();

            string text;
            Assert.Equal(5, service.Add(2, 3, out text));
            Assert.Equal("sum", text);
            Assert.Equal("boom", Assert.Throws<InvalidOperationException>(() => service.Fail("boom")).Message);

            // Nine records are traced: Add writes Method, Input Parameters, Output and Time, and
            // Fail writes those four plus an exception record.
            var records = TraceLog.WaitFor(9);
            var methods = records.OfType<FlatTraceMethodEntity>().ToList();
            Assert.Equal(new[] { "Add", "Fail" }, methods.Select(m => m.MethodName));
            // ClassName is the contract interface's name, not OrderService.
            Assert.All(methods, m => Assert.Equal("IOrderContract", m.ClassName));
            var input = records.OfType<FlatTraceInputEntity>().First();
            Assert.Contains("a", input.Parameters);
            Assert.Contains("3", input.Parameters);
            var output = records.OfType<FlatTraceOutputEntity>().First();
            Assert.Contains("5", output.ReturnValue);
            Assert.Contains("sum", output.OutputParams);
            Assert.Equal("boom", records.OfType<FlatTraceExceptionEntity>().Single().Messages);
            Assert.Equal(new[] { "Add", "Fail" }, records.OfType<FlatTraceTimeEntity>().Select(t => t.Section));
        }

        [Fact]
        public void TheExceptionSwitchGatesTheExceptionRecord()
        {
            TraceLog.Clear();
            // This changes shared configuration; the finally block puts "true" back so later tests
            // get exception records again.
            LoggerConfigSection.Default.File.Filter.Exception = "false";
            try
            {
                Assert.Throws<InvalidOperationException>(() => ServiceHelper.ResolveService<IOrderContract, OrderService>().Fail("quiet"));
                // With the switch off, a failing call still writes the other four records.
                Assert.Equal(new[] { "Method", "Input Parameters", "Output", "Time" }, TraceLog.WaitFor(4).Select(r => r.Title));
            }
            finally
            {
                LoggerConfigSection.Default.File.Filter.Exception = "true";
            }
        }

        [Fact]
        public void AMethodCallLeavesATimeRecordOnlyWhenLoggingIsOn()
        {
            TraceLog.Clear();
            // With ShouldLog set to false, the first method call writes nothing. The second, under
            // the normal settings, writes the single time record named after this test method.
            using (new AppSetting("ShouldLog", "false"))
            using (ServiceHelper.CreateMethodCall(MethodBase.GetCurrentMethod()))
            {
            }
            using (ServiceHelper.CreateMethodCall(MethodBase.GetCurrentMethod(), null))
            {
            }
            var time = Assert.IsType<FlatTraceTimeEntity>(Assert.Single(TraceLog.WaitFor(1)));
            Assert.Equal("AMethodCallLeavesATimeRecordOnlyWhenLoggingIsOn", time.Section);
            Assert.True(time.Took >= 0);
        }

        [Fact]
        public void TheConfiguredManagerIsCreatedForEachMethod()
        {
            IOrderContract service = ServiceHelper.ResolveService<IOrderContract, OrderService>();
            Assert.Equal("file", service.Archive());
            Assert.Equal("sql", service.Which());
            Assert.IsType<OtherManager>(ServiceHelper.CreateManager<IOtherContract, OtherManager>(MethodBase.GetCurrentMethod()));
            // For Fail the test expects ArgumentNullException instead of a manager.
            Assert.Throws<ArgumentNullException>(() => ServiceHelper.CreateManager<IOrderContract, DefaultOrderManager>(typeof(IOrderContract).GetMethod("Fail")));
        }
    }
}
