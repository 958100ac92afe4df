/*
 * Base class for operation arguments that can carry an ExecutionContext. The context stays null
 * until Initialise is called. The property only reads the context, so Initialise is the only way
 * to set it.
 */
using System;
using System.Threading;
using System.Runtime.Serialization;

namespace Quasaren.Core.Business.Models.Args
{
    [Serializable]
    [DataContract]
    public abstract class BaseArgs
    {
        #region Attribut

        private ExecutionContext _executingContext = null;

        #endregion

        #region Constructors

        public BaseArgs()
        { }

        #endregion

        #region Properties

        public ExecutionContext ExecutionContext
        {
            get { return _executingContext; }
        }

        #endregion

        #region Méthodes public

        public void Initialise(ExecutionContext executionContext)
        {
            _executingContext = executionContext;
        }

        #endregion
    }
}
