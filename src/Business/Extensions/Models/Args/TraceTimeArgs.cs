using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    /// <summary>
    /// Represents the args to log when a method is invoked .
    /// </summary>
    public class TraceTimeArgs : BaseTraceArgs
    {
        #region Members
        /// <summary>
        /// Holds the flat time trace entity carried by these args; it may be null when the default
        /// constructor is used.
        /// </summary>
        private FlatTraceTimeEntity _traceTime; 
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceTimeArgs"/> class.
        /// </summary>
        public TraceTimeArgs() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceTimeArgs"/> class.
        /// </summary>
        /// <param name="traceTime">The time trace to use.</param>
        public TraceTimeArgs(FlatTraceTimeEntity traceTime)
        {
            // Assigns through the property so any later logic in the setter also applies here.
            TraceTime = traceTime;
        } 
        #endregion

        #region Accessor
        /// <summary>
        /// Gets or sets the time trace .
        /// </summary>
        public FlatTraceTimeEntity TraceTime
        {
            get { return _traceTime; }
            set { _traceTime = value; }
        }
        #endregion
    } 
}
