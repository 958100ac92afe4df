/*
 * Arguments type for trace operations; it adds nothing to BaseArgs and only gives trace calls
 * their own args class.
 */
using Quasaren.Core.Business.Models.Args;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class BaseTraceArgs : BaseArgs
    {
        #region Constructors

        public BaseTraceArgs()
        {
        }

        #endregion
    }
}
