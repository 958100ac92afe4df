using System;

namespace Quasaren.Core.Business.Manager.XmlFile
{
    /// <summary>
    /// Base de tous les fichiers de paramétrage ayant une structure commune :
    /// Configuration
    ///   -Version
    ///   -LastModification
    ///   -Proprietes
    ///   -Items
    /// </summary>
    public abstract class BaseXmlFileManager : BaseManager
    {
        #region Constructors

        protected BaseXmlFileManager()
        { }
        
        #endregion
    }
}
