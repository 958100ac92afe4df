/*
 * Argument object that adds one FlatTraceMethodEntity, set by constructor or property, to whatever
 * BaseTraceArgs holds.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class TraceMethodArgs : BaseTraceArgs
    {
        /// <summary>
        /// Leaves TraceMethod null until the property is assigned.
        /// </summary>
        public TraceMethodArgs() { }
        public TraceMethodArgs(FlatTraceMethodEntity traceMethod)
        {
            TraceMethod = traceMethod;
        }
        private FlatTraceMethodEntity _traceMethod;
        public FlatTraceMethodEntity TraceMethod
        {
            get { return _traceMethod; }
            set { _traceMethod = value; }
        }
    }
}
