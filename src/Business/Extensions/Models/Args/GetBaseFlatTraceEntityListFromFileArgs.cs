/*
 * Argument object carrying a root path, given either through the one-argument constructor or the
 * property; the empty constructor leaves it null.
 */
using Quasaren.Core.Business.Models.Args;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class GetBaseFlatTraceEntityListFromFileArgs : BaseArgs
    {

        private string mRootPath;
        public string RootPath
        {
            get { return mRootPath; }
            set { mRootPath = value; }
        }


        public GetBaseFlatTraceEntityListFromFileArgs()
        {

        }


        public GetBaseFlatTraceEntityListFromFileArgs(string rootPath)
        {
            this.RootPath = rootPath;

        }

    }
}
