using Quasaren.Core.Business.Models.Args;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    /// <summary>
    /// Represents the args to log when the method invoked leave its current context .
    /// </summary>
    public class LeaveCurrentContextArgs : BaseArgs
    {
        #region Members
        private double _took;
        #endregion
        #region Constructors
        /// <summary>
        /// -1 marks a duration that was never measured, since a real elapsed time is never
        /// negative.
        /// </summary>
        public LeaveCurrentContextArgs()
        {
            Took = -1;
        }

        public LeaveCurrentContextArgs(double took)
        {
            Took = took;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Elapsed time of the call that left its context. Its unit is set by the caller.
        /// </summary>
        public double Took
        {
            get { return _took; }
            set { _took = value; }
        } 
        #endregion
    }
}
