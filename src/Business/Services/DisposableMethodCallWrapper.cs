/*
 * Times a method call and brackets it in a trace context. Construction starts a stopwatch and
 * enters a new method context in TraceLogger, and Dispose stops the watch and leaves that context
 * with it.
 */
namespace Quasaren.Core.Business.Services
{
	#region Using Directive

	using System;
	using Quasaren.Core.Diagnostics;
    using Quasaren.Core.Business.Models.Args;
    using System.Diagnostics;
    using Quasaren.Core.Business.Extensions.Models.Entities;

	#endregion

	internal class DisposableMethodCallWrapper : MethodCallWrapper, IDisposable
	{
		#region Fields
        private Boolean _disposed = false;
        private Stopwatch _stopWatch = null;
        System.Reflection.MethodBase _method = null;
		#endregion

		#region Constructor
        public DisposableMethodCallWrapper(System.Reflection.MethodBase method, BaseArgs args)
			:base(method, args)
		{
            // The watch starts before the context is entered, so the measured time also covers the
            // enter call.
            _stopWatch = new Stopwatch();
            _stopWatch.Start();
			TraceLogger.EnterNewContext(method, SectionKind.Method);
            _method = method;
		}

        public DisposableMethodCallWrapper(System.Reflection.MethodBase method)
            : base(method)
        {
            _stopWatch = new Stopwatch();
            _stopWatch.Start();
            TraceLogger.EnterNewContext(method, SectionKind.Method);
            _method = method;
        }

		#endregion Constructor

		public override void Dispose()
		{
            if (!_disposed)
			{
                // Set before LaunchEnd so that a second Dispose does nothing and the context is
                // left at most once.
                _disposed = true;
                LaunchEnd();
                GC.SuppressFinalize(this);
            }
		}

        private void LaunchEnd()
		{
            _stopWatch.Stop();
            TraceLogger.LeaveCurrentContext(_stopWatch);
		}

	}
}
