using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    /// <summary>
    /// Represents the args to log when a generator is iterated .
    /// </summary>
    public class TraceGeneratorArgs : BaseTraceArgs
    {
        #region Members
        /// <summary>
        /// Holds the flat generator trace entity carried by these args; it stays null until set
        /// when the default constructor is used.
        /// </summary>
        private FlatTraceGeneratorEntity _traceGenerator; 
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceGeneratorArgs"/> class.
        /// </summary>
        public TraceGeneratorArgs() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceGeneratorArgs"/> class.
        /// </summary>
        /// <param name="traceGenerator">The generation trace to use.</param>
        public TraceGeneratorArgs(FlatTraceGeneratorEntity traceGenerator)
        {
            // Assigns through the property so construction and later updates store the trace the
            // same way.
            TraceGenerator = traceGenerator;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Gets or sets the generation trace .
        /// </summary>
        public FlatTraceGeneratorEntity TraceGenerator
        {
            get { return _traceGenerator; }
            set { _traceGenerator = value; }
        } 
        #endregion
    }
}
