using Quasaren.Core.Business.Contract;

namespace Quasaren.Core.Business.Manager
{
    /// <summary>
    /// Base de toutes les classes responsable du paramétrage des entités
    /// </summary>
    public abstract class BaseManager : IBaseContract
    {
        #region Constructors

        protected BaseManager()
        { }
       
        #endregion
    }
}
