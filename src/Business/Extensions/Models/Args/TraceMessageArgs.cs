using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    /// <summary>
    /// Klasse für die Übergabe einer Trace-Meldung.
    /// </summary>
    public class TraceMessageArgs : BaseTraceArgs
    {
        #region Member
        private FlatTraceMessageEntity _traceMessage;
        #endregion

        #region construction
        /// <summary>
        /// Leaves TraceMessage null until it is assigned.
        /// </summary>
        public TraceMessageArgs()
        {
        }
        /// <summary>
        /// Konstruktor von TraceMessageArgs
        /// </summary>
        /// <param name="traceMessage">Trace-Meldung, die übergeben werden soll</param>
        public TraceMessageArgs(FlatTraceMessageEntity traceMessage)
        {
            // Stores the reference as given; null is accepted.
            TraceMessage = traceMessage;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Trace-Meldung
        /// </summary>
        public FlatTraceMessageEntity TraceMessage { get => _traceMessage; set => _traceMessage = value; }

        #endregion


    }
}
