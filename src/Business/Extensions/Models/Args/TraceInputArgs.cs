/*
 * Wraps one FlatTraceInputEntity as trace arguments. It is set by the constructor or later; the
 * parameterless constructor leaves it null.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class TraceInputArgs : BaseTraceArgs
    {
        public TraceInputArgs()
        {
        }

        public TraceInputArgs(FlatTraceInputEntity traceInput)
        {
            TraceInput = traceInput;
        }

        public FlatTraceInputEntity TraceInput { get; set; }
    }
}
