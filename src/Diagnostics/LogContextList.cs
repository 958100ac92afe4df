/*
 * Ordered list of log contexts whose Id joins each context's Id with "-"; for example, ids "a" and
 * "b" give "a-b".
 */
using System;
using System.Collections.Generic;

namespace Quasaren.Core.Diagnostics
{
  internal class LogContextList : List<LogContext>, ICloneable
  {
    public const string LogContextIdSeperator = "-";

    public LogContextList()
    {
    }

    public LogContextList(IEnumerable<LogContext> collection)
      : base(collection)
    {
    }

    public string Id
    {
      get
      {
        List<string> ids = ConvertAll<string>(x => x.Id);
        return string.Join(LogContextIdSeperator, ids.ToArray());
      }
    }

    public object Clone()
    {
      // Each element is cloned through its own Clone, not only the list.
      return new LogContextList(ConvertAll<LogContext>(x => (LogContext)x.Clone()));
    }

    internal LogContext Last()
    {
      // Returns null on an empty list instead of throwing.
      if (Count <= 0)
      {
        return null;
      }
      return this[Count - 1];
    }
  }
}
