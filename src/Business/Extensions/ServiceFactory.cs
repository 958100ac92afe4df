using Quasaren.Core.Business.Extensions.Contract;
using Quasaren.Core.Business.Extensions.Services;
using Quasaren.Core.Business.Extensions.Utility;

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
