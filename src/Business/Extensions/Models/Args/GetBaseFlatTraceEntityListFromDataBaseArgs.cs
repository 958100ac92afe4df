/*
 * Argument object with no fields of its own; it carries only what BaseArgs holds.
 */
using Quasaren.Core.Business.Models.Args;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class GetBaseFlatTraceEntityListFromDataBaseArgs : BaseArgs
    {
        public GetBaseFlatTraceEntityListFromDataBaseArgs()
        {


        }

    }
}
