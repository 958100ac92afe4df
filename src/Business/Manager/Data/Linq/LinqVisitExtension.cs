using System;
using System.Linq;

using Quasaren.Core.Business.Models.Args;

using System.Runtime.ExceptionServices;
using System.Threading;

namespace Quasaren.Core.Business.Manager.Data.Linq
{
    /// <summary>
    /// Helpermethoden durch die Linq Datenabfrage besucht werden kann
    /// </summary>
    public static class LinqVisitExtension
    {
        #region implementation
        /// <summary>
        /// besucht iqueryable<object> mit einer action ueber eine base visitor filter args
        /// </summary>
        /// <typeparam name="tObject">Typ des elements des IQueryable</typeparam>
        /// <param name="query">Datasource</param>
        /// <param name="args">Operationsmodell für die Anfrage auf der datasource</param>
        public static void VisitFilter<tObject>(this IQueryable<tObject> query, BaseVisitorFilterArgs<tObject> args)
        {
            // In threaded mode, one worker thread visits an item while this thread fetches the
            // next one from the query. Only one item is visited at a time.
            if (args.UseDoubleThreadedMethod)
            {
                // Starts signaled so the first WaitOne passes before any worker exists.
                AutoResetEvent idleVisitor = new AutoResetEvent(true);
                VisitorConsumer<tObject> visitor = new VisitorConsumer<tObject>()
                {
                    SignalVisitorIdle = idleVisitor,
                    VisitorAction = args.Visit
                };

                try
                {
                    foreach (tObject item in query)
                    {
                        // Blocks until the worker has finished the previous item, so Item is never
                        // replaced during a visit. A visit that failed ends the loop here.
                        idleVisitor.WaitOne();
                        visitor.ThrowIfFailed();
                        idleVisitor.Reset();
                        visitor.Item = item;
                        // The first call starts the worker thread; later calls only wake it.
                        visitor.StartAsync();
                    }
                    // Waits for the last item before returning. For an empty query this passes at
                    // once and no thread is ever created.
                    idleVisitor.WaitOne();
                    visitor.ThrowIfFailed();
                }
                finally
                {
                    // Wakes the worker so its loop exits and the thread ends, also when the query
                    // or a visit failed.
                    visitor.Finished = true;
                }
            }
            else
            {
                foreach (tObject item in query)
                {
                    args.Visit(item);
                }
            }
        }
        /// <summary>
        /// besucht iqueryable<object> mit einer action
        /// </summary>
        /// <typeparam name="tObject">Typ des elements des IQueryable</typeparam>
        /// <param name="query">Datasource</param>
        /// <param name="args">Operationsmodell mit der auszuführenden action</param>
        public static void Visit<tObject>(this IQueryable<tObject> query, BaseVisitorArgs<tObject> args)
        {
            // Same handoff as VisitFilter; keep the two methods in step.
            if (args.UseDoubleThreadedMethod)
            {
                AutoResetEvent idleVisitor = new AutoResetEvent(true);
                VisitorConsumer<tObject> visitor = new VisitorConsumer<tObject>()
                {
                    SignalVisitorIdle = idleVisitor,
                    VisitorAction = args.Visit
                };

                try
                {
                    foreach (tObject item in query)
                    {
                        idleVisitor.WaitOne();
                        visitor.ThrowIfFailed();
                        idleVisitor.Reset();
                        visitor.Item = item;
                        visitor.StartAsync();
                    }
                    idleVisitor.WaitOne();
                    visitor.ThrowIfFailed();
                }
                finally
                {
                    visitor.Finished = true;
                }
            }
            else
            {
                foreach (tObject item in query)
                {
                    args.Visit(item);
                }
            }
        }
        #endregion

        #region private members

        /// <summary>
        /// augefuehrt in entgegengestztem Thread Operationen des konsumierenden Threads aus
        /// </summary>
        private class VisitorConsumer<tObject>
        {
            #region member
            private tObject _item;
            private Action<tObject> _visitorAction;
            private AutoResetEvent _signalVisitorIdle;
            private AutoResetEvent _signalWorkerThread;

            #region support variables
            private bool _finished = false;
            /// <summary>
            /// What the visitor action threw on the worker thread, for the consuming thread.
            /// </summary>
            private Exception _error = null;
            /// <summary>
            /// Created on the first StartAsync and reused for every later item.
            /// </summary>
            private Thread _thread = null;
            #endregion

            #endregion

            #region implementation
            /// <summary>
            /// aktuelles bearbeitende instanz vom generischen typ
            /// </summary>
            public tObject Item { get => _item; set => _item = value; }
            /// <summary>
            /// die auszuführende aktion vom generischen typ
            /// </summary>
            public Action<tObject> VisitorAction { get => _visitorAction; set => _visitorAction = value; }
            /// <summary>
            /// signalisiert ob die visitor aktion bearbeitung abgeschlossen ist
            /// </summary>
            public AutoResetEvent SignalVisitorIdle { get => _signalVisitorIdle; set => _signalVisitorIdle = value; }
            /// <summary>
            /// signalisiert der konsumierende thread dem absorbierenden thread das gestartet zu werden
            /// </summary>
            public AutoResetEvent SignalWorkerThread { get => _signalWorkerThread; set => _signalWorkerThread = value; }
            /// <summary>
            /// signalisiert beiden threads wenn die bearbeitung der aufgabe fertig gestellt wurde
            /// </summary>
            public bool Finished { set
                {
                    _finished = value;
                    if (_finished) {
                        // Wakes the waiting worker so it sees _finished and leaves its loop.
                        if (SignalWorkerThread != null)
                        {
                            SignalWorkerThread.Set();
                        }
                        else
                        {
                            // Reached only when no worker was started, such as for an empty query;
                            // nothing waits on this event.
                            SignalWorkerThread = new AutoResetEvent(true);
                        }
                    }
                }
            }
            /// <summary>
            /// Rethrows, on the consuming thread, what the visitor action threw.
            /// </summary>
            public void ThrowIfFailed()
            {
                if (_error != null)
                {
                    ExceptionDispatchInfo.Capture(_error).Throw();
                }
            }
            /// <summary>
            /// methode startet den entgegengesetzten mit der aufgabe diese in einem thread abzuhandeln
            /// </summary>
            public void StartAsync()
            {
                if (_thread == null)
                {
                    // Starts signaled so the new thread visits the first item without a separate
                    // Set.
                    SignalWorkerThread = new AutoResetEvent(true);
                    _thread = new Thread(Async);
                    _thread.Start();
                }
                else
                {
                    SignalWorkerThread.Set();
                }
            }
            /// <summary>
            /// Aufgabe wird abgehandelt
            /// </summary>
            private void Async()
            {
                while (!_finished)
                {
                    SignalWorkerThread.WaitOne();
                    SignalWorkerThread.Reset();

                    // Finished also wakes this thread, but with no new item. This check keeps the
                    // last item from being visited twice.
                    if (!_finished)
                    {

                        // An exception from the action is kept for the consuming thread, which
                        // rethrows it to the caller.
                        try
                        {
                            this.VisitorAction(this.Item);
                        }
                        catch (Exception ex)
                        {
                            _error = ex;
                        }
                        // Tells the enumerating thread that Item may now be replaced.
                        SignalVisitorIdle.Set();
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
