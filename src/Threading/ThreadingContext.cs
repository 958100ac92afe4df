/*
 * Captures a thread's culture, UI culture, HTTP context and trace contexts so they can be applied
 * to another thread. GetBackupContext takes the snapshot on the source thread, and RestoreContext
 * or Restore applies it on the target thread.
 */
using System.Globalization;
using System.Threading;
using System.Web;

using Quasaren.Core.Diagnostics;
using Quasaren.Core.Business.Extensions.Manager;
namespace Quasaren.Core.Threading
{
  internal class ThreadingContext
  {
    private CultureInfo CurrentCulture { get; set; }
    private CultureInfo CurrentUICulture { get; set; }
    private HttpContext CurrentHttpContext { get; set; }
    private LogContextList TraceContext { get; set; }

    public ThreadingContext()
    {
    }

    public static ThreadingContext GetBackupContext()
    {
      var backupContext = new ThreadingContext();

      backupContext.CurrentCulture = Thread.CurrentThread.CurrentCulture;
      backupContext.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
      backupContext.CurrentHttpContext = HttpContext.Current;

      var logContexts = TraceContextHelper.LogContexts;

      // Set the tracecontexts
      if (logContexts != null)
      {
        // Cloning keeps later changes on the source thread out of the snapshot. When there are no
        // trace contexts, an empty list is stored so that RestoreContext always has one to clone.
        backupContext.TraceContext =
          (LogContextList)logContexts.Clone();
      }
      else
      {
        backupContext.TraceContext = new LogContextList();
      }
      return backupContext;
    }

    public static void RestoreContext(ThreadingContext context)
    {
      Thread.CurrentThread.CurrentCulture = context.CurrentCulture;
      Thread.CurrentThread.CurrentUICulture = context.CurrentUICulture;
      HttpContext.Current = context.CurrentHttpContext;
      // Each thread restored from one backup gets a copy of its own, as the backup is a copy.
      TraceContextHelper.LogContexts = (LogContextList)context.TraceContext.Clone();
    }

    public void Restore()
    {
      RestoreContext(this);
    }
  }
}
