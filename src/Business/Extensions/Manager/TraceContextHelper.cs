/*
 * Keeps a per-thread list of LogContext entries that works as a stack of nested trace sections.
 * EnterNewContext pushes a context and makes up a random numeric id when none is given.
 * LeaveCurrentContext pops the newest one; the overload that takes a duration first reports it
 * through ServiceFactory.Trace.TraceTime, unless the section is a Session. Enter and leave calls
 * must pair up on the same thread, because each thread sees only its own list.
 */
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Helper;

namespace Quasaren.Core.Business.Extensions.Manager
{
    internal static class TraceContextHelper
    {
        /// <summary>
        /// ThreadStatic gives each thread its own list, but the field initializer runs only once,
        /// on the first thread that touches the class; every other thread starts out with null.
        /// </summary>
        [System.ThreadStatic]
        static LogContextList _logContexts = new LogContextList();
        internal static LogContextList LogContexts
        {
            get
            {
                // fix for webservice async requests
                if (_logContexts == null)
                {
                    _logContexts = new LogContextList();
                }
                return _logContexts;
            }
            set
            {
                _logContexts = value;
            }
        }
        internal static string ContextString
        {
            get
            {
                if (LogContexts == null)
                {
                    return string.Empty;
                }
                else
                {
                    return LogContexts.Id;
                }
            }
        }

        public static void EnterNewContext(string sectionName, string id, SectionKind kind)
        {
            {
                if (LogContexts == null)
                {
                    LogContexts = new LogContextList();
                }
                if (string.IsNullOrEmpty(id))
                {
                    // A null or empty id is replaced with a random positive long written in
                    // decimal.
                    id = RandomHelper.NextPositiveLong().ToString();
                }
                LogContext context = new LogContext(id, sectionName, kind);
                LogContexts.Add(context);
            }
        }

        public static void LeaveCurrentContext(double took)
        {
            var lastContext = LogContexts.Last();
            if (lastContext != null)
            {
                if (lastContext.Kind != SectionKind.Session)
                {
                    // The time is traced before the pop, so ContextString is read while the
                    // leaving context is still in the list.
                    ServiceFactory.Trace.TraceTime(new TraceTimeArgs(new FlatTraceTimeEntity(ContextString, System.DateTime.Now, lastContext.SectionName, took, lastContext.Kind)));
                }

                if (LogContexts != null && LogContexts.Count > 0)
                {
                    LogContexts.RemoveAt(LogContexts.Count - 1);
                }
            }
        }

        public static void LeaveCurrentContext()
        {
            var lastContext = LogContexts.Last();
            if (lastContext != null)
            {
                if (LogContexts != null && LogContexts.Count > 0)
                {
                    LogContexts.RemoveAt(LogContexts.Count - 1);
                }
            }
        }
    }
}
