using System;

namespace Quasaren.Core.Business.Models.Args
{
    /// <summary>
    /// Klasse übergibt an eine Client-Methode per Delgate ein Objekt des Typ Object
    /// </summary>
    public class ClientEventArgs : EventArgs
    {
        #region Member
        /// <summary>
        /// Holds any object, including null; receivers must cast it to the type they expect.
        /// </summary>
        private object _object;
        #endregion

        #region Properties
        /// <summary>
        /// Objekt, welches an einen Client-Mehode übergeben wird
        /// </summary>
        public object Object { get => _object; set => _object = value; }
        #endregion

    }
}
