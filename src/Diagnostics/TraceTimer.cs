/*
 * Times a traced section inside a using block: the two-argument constructor starts a stopwatch and
 * enters a new logger context, and Dispose stops the watch and leaves that context.
 */
using System;
using System.Diagnostics;
using Quasaren.Core.Business.Extensions.Models.Entities;
namespace Quasaren.Core.Diagnostics
{
    public class TraceTimer : IDisposable
    {
        private bool _disposed = false;
        private Stopwatch _stopWatch = null;

        public TraceTimer() { }
        public TraceTimer(string sectionName, SectionKind kind)
        {
            _stopWatch = new Stopwatch();
            _stopWatch.Start();
            TraceLogger.EnterNewContext(sectionName, kind);
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing, so the logger context is left once
            // per timer.
            if (_disposed) return;
            _disposed = true;
            LaunchEnd();
            GC.SuppressFinalize(this);
        }

        private void LaunchEnd()
        {
            _stopWatch.Stop();
            TraceLogger.LeaveCurrentContext(_stopWatch);
        }
    }
}
