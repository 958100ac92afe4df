using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    /// <summary>
    /// Represents the args to log when an exception is thrown .
    /// </summary>
    public class TraceExceptionArgs : BaseTraceArgs
    {
        #region Members
        /// <summary>
        /// Holds the flat exception trace entity carried by these args; it stays null until set
        /// when the default constructor is used.
        /// </summary>
        private FlatTraceExceptionEntity _traceException; 
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceExceptionArgs"/> class.
        /// </summary>
        public TraceExceptionArgs() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceExceptionArgs"/> class.
        /// </summary>
        /// <param name="traceException">The exception trace to use.</param>
        public TraceExceptionArgs(FlatTraceExceptionEntity traceException)
        {
            // Assigns through the property so the constructor and the setter store the value the
            // same way.
            TraceException = traceException; 
        }
        #endregion

        #region Accessor
        /// <summary>
        /// Gets or sets the exception trace .
        /// </summary>
        public FlatTraceExceptionEntity TraceException
        {
            get
            {
                return _traceException;
            }
            set
            {
                _traceException = value;
            }
        } 
        #endregion
    }
}
