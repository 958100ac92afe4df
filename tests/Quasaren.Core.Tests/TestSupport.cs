using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Quasaren.Core.Business.Extensions;
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quasaren.Core.Tests
{
    /// <summary>
    /// The trace log directory the test App.config names, and waits on the writer's timer.
    /// </summary>
    internal static class TraceLog
    {
        public static readonly string Directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TraceLogs");

        /// <summary>
        /// Deletes the log files once what earlier tests logged has been written.
        /// </summary>
        public static void Clear()
        {
            Thread.Sleep(400);
            if (System.IO.Directory.Exists(Directory))
                System.IO.Directory.Delete(Directory, true);
        }

        /// <summary>
        /// The records read back once at least count of them are written. The files are read only
        /// while the writer has been idle for a while: a reader holding a log file open makes the
        /// writer's next write fail.
        /// </summary>
        public static List<BaseFlatTraceEntity> WaitFor(int count)
        {
            var watch = Stopwatch.StartNew();
            long lastLength = -1;
            var records = new List<BaseFlatTraceEntity>();
            while (records.Count < count && watch.Elapsed < TimeSpan.FromSeconds(15))
            {
                Thread.Sleep(400);
                long length = System.IO.Directory.Exists(Directory)
                    ? new DirectoryInfo(Directory).GetFiles().Sum(f => f.Length) : 0;
                if (length > 0 && length == lastLength)
                {
                    records = ServiceFactory.Trace.GetBaseFlatTraceEntityListFromFile(new GetBaseFlatTraceEntityListFromFileArgs(Directory)).ToList();
                }
                lastLength = length;
            }
            return records;
        }
    }

    /// <summary>
    /// Under Mono the first use of System.Web (HttpUtility, which ExceptionLogger calls) swaps the
    /// configuration system for ASP.NET's; in xunit's test AppDomain that one doesn't see the test
    /// App.config. Keep() lets System.Web start, then puts the application's configuration back.
    /// </summary>
    internal static class MonoWebConfig
    {
        static MonoWebConfig()
        {
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object appConfig = field.GetValue(null);
            System.Web.HttpUtility.HtmlEncode("<start/>");
            field.SetValue(null, appConfig);
        }

        public static void Keep()
        {
        }
    }

    /// <summary>
    /// The base of every test class, so that whichever runs first keeps the configuration.
    /// </summary>
    public abstract class TestBase
    {
        protected TestBase()
        {
            MonoWebConfig.Keep();
        }
    }

    /// <summary>
    /// Sets an app setting for the length of a test.
    /// </summary>
    internal sealed class AppSetting : IDisposable
    {
        private readonly string _key;
        private readonly string _old;

        public AppSetting(string key, string value)
        {
            _key = key;
            _old = ConfigurationManager.AppSettings[key];
            Set(key, value);
        }

        /// <summary>
        /// Mono rebuilds AppSettings on every read from the configuration it keeps in
        /// ConfigurationManager's configSystem: the setting is changed there.
        /// </summary>
        private static void Set(string key, string value)
        {
            object configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var config = (System.Configuration.Configuration)configSystem.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(configSystem);
            config.AppSettings.Settings.Remove(key);
            if (value != null)
                config.AppSettings.Settings.Add(key, value);
        }

        public void Dispose()
        {
            Set(_key, _old);
        }
    }

    /// <summary>
    /// A server from Python's standard library on 127.0.0.1: an smtpd server printing every
    /// message it gets with its envelope recipients, or http.server serving a folder.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly Process _process;
        private readonly System.Text.StringBuilder _output = new System.Text.StringBuilder();

        public static LocalServer Smtp(int port)
        {
            return new LocalServer("-u -W ignore -c \"import smtpd, asyncore; "
                + "S = type('S', (smtpd.SMTPServer,), {'process_message': lambda self, peer, sender, recipients, data, **kw: "
                + "print('RCPT TO', recipients, data.decode(), 'END MESSAGE', sep='\\n')}); "
                + "S(('127.0.0.1', " + port + "), None); asyncore.loop()\"", port);
        }

        public static LocalServer Http(int port, string folder)
        {
            return new LocalServer("-m http.server " + port + " --bind 127.0.0.1 --directory \"" + folder + "\"", port);
        }

        private LocalServer(string arguments, int port)
        {
            _process = Process.Start(new ProcessStartInfo("python3", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            _process.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                try
                {
                    using (new System.Net.Sockets.TcpClient("127.0.0.1", port)) return;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// What the server printed once it has printed expected messages.
        /// </summary>
        public string WaitForMessages(int expected)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                lock (_output)
                {
                    string text = _output.ToString();
                    if (CountOf(text, "END MESSAGE") >= expected)
                        return text;
                }
                Thread.Sleep(100);
            }
            lock (_output) return _output.ToString();
        }

        private static int CountOf(string text, string part)
        {
            int count = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) count++;
            return count;
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }
}
