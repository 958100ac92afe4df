using System;

namespace Quasaren.Core.Business.Models.Args
{
    /// <summary>
    /// Arguments for CSV operations, with the field separator they use.
    /// </summary>
    public class BaseCSVArgs : BaseArgs
    {
        #region Attribut

        private Char _separator;
        #endregion

        #region Constructors

        /// <summary>
        /// Par défaut le séparator est un ";"
        /// </summary>
        public BaseCSVArgs()
            : this(';')
        {

        }

        /// <summary>
        /// Pour définr le caractère s'epartion d'un CSV
        /// </summary>
        /// <param name="separator"></param>
        public BaseCSVArgs(Char separator)
        {
            this._separator = separator;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Any char is accepted, with no check against quotes or line breaks.
        /// </summary>
        public Char Separator
        {
            get { return _separator; }
            set { _separator = value; }
        }

        #endregion
    }
}
