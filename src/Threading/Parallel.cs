/*
 * Runs loop bodies over integer ranges, enumerable collections or lists of delegates on ThreadPool
 * threads, and blocks the caller until every body has returned; BeginInvoke instead queues one
 * delegate and returns at once. The loop methods all reach one of the two InnerExecuteInParallel
 * overloads, which run everything in order on the calling thread when there is a single processor.
 * Otherwise they queue four work items per processor, and each item first restores the
 * ThreadingContext captured from the caller. A shared counter and an AutoResetEvent let the caller
 * wait for the last item, and the first exception any body threw is then rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;


namespace Quasaren.Core.Threading
{
    /// <summary>
    /// Provides support for multithreaded operations.
    /// </summary>
    public static class Parallel
    {
        private const bool AssumeSerialProcessingOnSingleProcessor = true;
        private const bool ShouldRunEverythingInSerie = false;

        // To decide how to distribute tasks load between all threads
        private const int ScaleDistributionFactor = 4;
        /// <summary>
        /// Read once when the type is initialized; it chooses the serial path and sets how many
        /// work items are queued.
        /// </summary>
        private static readonly int _processorCount = Environment.ProcessorCount;

        #region Loop Implementation

        /// <summary>
        /// Covers indices 0 to count - 1.
        /// </summary>
        public static void For(int count, ForBodyDelegate body)
        {
            For(0, count, body);
        }

        /// <summary>
        /// Despite its name, count acts as an exclusive end: body gets initial up to count - 1, and
        /// nothing runs when count is not above initial.
        /// </summary>
        public static void For(int initial, int count, ForBodyDelegate body)
        {
            InnerExecuteInParallel(initial, count, body);
        }

        public static void ForEach<T>(IEnumerable<T> collection, ForEachBodyDelegate<T> body)
        {
            InnerExecuteInParallel<T>(collection, body);
        }

        public static void Do(DoBodyDelegate doBody1, DoBodyDelegate doBody2, params DoBodyDelegate[] doBodies)
        {
            // Two bodies are required; any further ones come through doBodies, which may be null
            // or empty.
            if (doBody1 == null || doBody2 == null)
            {
                throw new ArgumentNullException("doBody");
            }

            List<DoBodyDelegate> doList = new List<DoBodyDelegate>();

            doList.Add(doBody1);
            doList.Add(doBody2);

            if (doBodies != null && doBodies.Length > 0)
            {
                doList.AddRange(doBodies);
            }

            // The bodies go through ForEach, so they may run concurrently and in any order, and Do
            // returns only when all have finished.
            ForEach<DoBodyDelegate>(doList, delegate(DoBodyDelegate body)
            {
                body();
            });
        }

        #endregion

        #region Async methods
        public static void BeginInvoke(StartAsyncDelegate starter)
        {
            // The context is captured on the caller's thread so the pool thread can restore it
            // before running starter; nothing here waits for starter or catches what it throws.
            ThreadingContext context = ThreadingContext.GetBackupContext();
            // Queue the delegate to an available thread pool thread.
            ThreadPool.QueueUserWorkItem(delegate(object o)
            {
                context.Restore();
                starter();
            });
        }
        #endregion

        #region Parallel Loops
        private static void InnerExecuteInParallel(int initial, int count, ForBodyDelegate body)
        {
            // With one processor the loop runs on the calling thread, so a body's exception leaves
            // at once and later indices do not run.
            if (_processorCount == 1) // To avoid multithread comportement on a monoxor overload.
            {
                InnerExecuteInSerial(initial, count, body);
                return;
            }

            AutoResetEvent signal;
            int i, maxThreadCount, workLoadChunkSize;
            int size;
            int counter;
            WaitCallback code = null;
            ThreadingContext context;

            // Example with two processors, initial 5 and count 25: size is 20, maxThreadCount 8
            // and workLoadChunkSize 2, so items 0 to 6 take offsets 0-1 up to 12-13, item 7 takes
            // 14 to 19, and body receives 5 to 24.
            size = count - initial;
            maxThreadCount = ScaleDistributionFactor * _processorCount;
            workLoadChunkSize = size / maxThreadCount;

            signal = new AutoResetEvent(false);
            counter = maxThreadCount;
            Exception error = null;
            context = ThreadingContext.GetBackupContext();
            // Queue all task to Threads
            for (i = 0; i < maxThreadCount; ++i)
            {
                // One delegate is built and shared by every queued item; the item index passed as
                // state tells it which slice to run.
                if (code == null)
                    code = new WaitCallback(
                    delegate(Object o)
                    {
                        try
                        {
                            context.Restore();

                            int self = (int)o;
                            // Each item covers its own slice, and the last item also takes the
                            // remainder of size / maxThreadCount, so when size is below
                            // maxThreadCount only the last item does any work.
                            for (int j = self * workLoadChunkSize;
                                     j < ((self + 1 == maxThreadCount) ? size : (self + 1) * workLoadChunkSize);
                                     ++j)
                            {
                                // When a body throws, the rest of this item's slice is skipped
                                // while other items go on.
                                body(j + initial);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The first exception of a body is kept for the caller.
                            Interlocked.CompareExchange(ref error, ex, null);
                        }
                        finally
                        {
                            // The last item to finish releases the waiting caller, also when a
                            // body threw.
                            if (Interlocked.Decrement(ref counter) == 0)
                            {
                                signal.Set();
                            }
                        }
                    });

                ThreadPool.QueueUserWorkItem(code, i);
            }

            // Blocks until all queued items have finished, then throws what a body threw, as the
            // loop on one processor does.
            signal.WaitOne();
            signal.Close();
            if (error != null)
            {
                // ExceptionDispatchInfo rethrows the captured exception with its original stack
                // trace kept.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private static void InnerExecuteInParallel<T>(IEnumerable<T> collection, ForEachBodyDelegate<T> body)
        {
            if (_processorCount == 1) // To avoid multithread comportement on a monoxor overload.
            {
                InnerExecuteInSerial<T>(collection, body);
                return; 
            }

            AutoResetEvent signal;
            int maxThreadCount;
            int i;
            int counter;
            WaitCallback code = null;
            ThreadingContext context;

            // Items here do not own slices; each pulls the next element from the shared enumerator
            // until it runs out, so items whose bodies finish quickly take more elements.
            maxThreadCount = ScaleDistributionFactor * _processorCount;

            signal = new AutoResetEvent(false);
            counter = maxThreadCount;
            Exception error = null;
            IEnumerator<T> enumerator = collection.GetEnumerator();
            bool hasNext = true;
            context = ThreadingContext.GetBackupContext();
            // Queue all task to Threads
            for (i = 0; i < maxThreadCount; ++i)
            {
                if (code == null)
                    code = new WaitCallback(
                    delegate(Object o)
                    {
                        try
                        {
                            context.Restore();
                            while (hasNext)
                            {
                                T variable = default(T);
                                bool hasDatum = false;
                                // MoveNext and Current are read together under the lock so two
                                // items never get the same element; body runs outside the lock so
                                // bodies can overlap.
                                lock (enumerator)
                                {
                                    if (hasNext)
                                    {
                                        // Once MoveNext returns false, hasNext stays false for
                                        // every item, which ends all their loops.
                                        hasNext = enumerator.MoveNext();
                                        if (hasNext)
                                        {
                                            variable = enumerator.Current;
                                            hasDatum = true;
                                        }
                                    }
                                }
                                if (hasDatum)
                                {
                                    body(variable);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The first exception of a body is kept for the caller.
                            Interlocked.CompareExchange(ref error, ex, null);
                        }
                        finally
                        {
                            // The last item to finish releases the waiting caller, also when a
                            // body threw.
                            if (Interlocked.Decrement(ref counter) == 0)
                            {
                                signal.Set();
                            }
                        }
                    });

                ThreadPool.QueueUserWorkItem(code, i);
            }

            // Once every item has finished, the enumerator and the event are released and what a
            // body threw reaches the caller.
            signal.WaitOne();
            signal.Close();
            // The enumerator is disposed only after every item has signalled, because they all
            // share it.
            enumerator.Dispose();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Execute code in serial behavior ...
        /// </summary>
        private static void InnerExecuteInSerial(int start, int end, ForBodyDelegate body)
        {
            for (int i = start; i < end; ++i)
            {
                body(i);
            }
        }

        /// <summary>
        /// Execute code in serial behavior ...
        /// </summary>
        private static void InnerExecuteInSerial<T>(IEnumerable<T> collection, ForEachBodyDelegate<T> body)
        {
            // This is the serial path used on one processor; a body that throws stops the loop at
            // once.
            foreach (T variable in collection)
            {
                body(variable);
            }
        } 
        #endregion
    }
}
