using System;
using System.Runtime.CompilerServices;


namespace Quasaren.Core.Business.Models.Args
{
    /// <summary>
    /// Klasse dient als Basisklasse eines Visitor-Pattern
    /// </summary>
    /// <typeparam name="tObject">Typ der besuchten Elemente</typeparam>
    public class BaseVisitorFilterArgs<tObject> : BaseFilterArgs
    {
        #region Member
        
        private Action<tObject> _visitItem;
        private bool _useDoubleThreadedMethod;

        #endregion

        #region construction
        /// <summary>
        /// standardkonstruktor
        /// </summary>
        public BaseVisitorFilterArgs() : this(null) { }
        /// <summary>
        /// konstruktor mit methode als argument
        /// </summary>
        /// <param name="visitItem">methode wird von der VisitItem action aufgerufen</param>
        public BaseVisitorFilterArgs(Action<tObject> visitItem)
        {
            // Adding null is a no-op, so the parameterless constructor yields an instance with no
            // handler.
            this.VisitItem += visitItem;
            // Threaded visiting is the default; set this to false to run handlers on the
            // enumerating thread.
            this.UseDoubleThreadedMethod = true;
        }
        #endregion

        #region properties
        /// <summary>
        /// action implementiert eine methode vom typ tObject
        /// </summary>
        public event Action<tObject> VisitItem
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _visitItem += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _visitItem -= value; }
        }
        /// <summary>
        /// gibt an ob mehtode in einem Thread ausgeführt wird
        /// </summary>
        public bool UseDoubleThreadedMethod { get => _useDoubleThreadedMethod; set => _useDoubleThreadedMethod = value; }
        #endregion

        #region implementation
        /// <summary>
        /// actiona aufrufen
        /// </summary>
        /// <param name="item">als argument übergeben</param>
        public void Visit(tObject item)
        {
            // With no handler subscribed, visiting an item does nothing. The handler is read once,
            // so an unsubscribe between the check and the call can't leave it null.
            Action<tObject> visitItem = this._visitItem;
            if (visitItem != null)
            {
                visitItem(item);
            }
            
        }
        #endregion
    }
}
