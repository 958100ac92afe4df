/*
 * Argument object wrapping one FlatTraceSessionEntity on top of BaseTraceArgs; the entity is given
 * to the constructor or set later, and stays null otherwise.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class TraceSessionArgs : BaseTraceArgs
    {

        private FlatTraceSessionEntity mTraceSession;
        public FlatTraceSessionEntity TraceSession
        {
            get { return mTraceSession; }
            set { mTraceSession = value; }
        }



        public TraceSessionArgs()
        {
        }


        public TraceSessionArgs(FlatTraceSessionEntity traceSession)
        {
            this.TraceSession = traceSession;
        }

    }
}
