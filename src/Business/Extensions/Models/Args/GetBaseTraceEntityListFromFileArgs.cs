namespace Quasaren.Core.Business.Extensions.Models.Args
{
	/// <summary>
	/// Defines the arguments for getting a trace entity list from a file.
	/// </summary>
    public class GetBaseTraceEntityListFromFileArgs : Quasaren.Core.Business.Models.Args.BaseArgs
    {
        #region Properties

        /// <summary>
        /// Directory searched for trace files; it is not checked here for null or existence.
        /// </summary>
        private string rootPath;
        /// <summary>
        /// RootPath of the traced files.
        /// </summary>
        public string RootPath
        {
            get { return rootPath; }
            set { rootPath = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves RootPath null until it is set.
        /// </summary>
        public GetBaseTraceEntityListFromFileArgs() { }

        public GetBaseTraceEntityListFromFileArgs(string rootPath) : this()
        {
            this.RootPath = rootPath;
        }

        #endregion
    }
}
