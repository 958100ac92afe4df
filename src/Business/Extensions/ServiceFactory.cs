/*
 * Hands out the ITraceContract implementation; each read of Trace builds a new TraceService, so
 * callers never share an instance.
 */
using Quasaren.Core.Business.Extensions.Contract;
using Quasaren.Core.Business.Extensions.Services;

namespace Quasaren.Core.Business.Extensions
{
    public static class ServiceFactory
    {
        public static ITraceContract Trace
        {
            get
            {
                return new TraceService();
            }
        }
    }
}
