/*
 * Wraps one flat trace output entity in a trace argument object; TraceOuput is the only state it
 * adds, and it stays null when the parameterless constructor is used.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class TraceOutputArgs : BaseTraceArgs
    {
        public TraceOutputArgs() : base() { }

        public TraceOutputArgs(FlatTraceOutputEntity traceOuput)
        {
            TraceOuput = traceOuput;
        }

        private FlatTraceOutputEntity _outputEntity;
        public FlatTraceOutputEntity TraceOuput
        {
            get { return _outputEntity; }
            set { _outputEntity = value; }
        }

    }
}
