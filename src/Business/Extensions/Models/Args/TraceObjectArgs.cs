/*
 * Event arguments that carry one FlatTraceObjectEntity on top of BaseTraceArgs; the parameterless
 * constructor leaves TraceObject null until it is set.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class TraceObjectArgs : BaseTraceArgs
    {
        public TraceObjectArgs()
        { }
        public TraceObjectArgs(FlatTraceObjectEntity traceObject)
        {
            TraceObject = traceObject;
        }

        public FlatTraceObjectEntity TraceObject { get; set; }
    }
}
