using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Models.SiteCompiler
{
    /// <summary>
    /// XML request model whose single flag defaults to false, so the dynamic-page check runs only
    /// when a caller asks for it.
    /// </summary>
    [Serializable]
    public class CompilerRequestModel
    {
        private bool _validateIfRequiresDynamicPages = false;

        public CompilerRequestModel()
        { }

        /// <summary>
        /// Indique si le processus doit vérifier si ces pages
        /// doivent être dynamiques ou non.
        /// </summary>
        [XmlAttribute]
        public bool ValidateIfRequiresDynamicPages
        {
            get { return _validateIfRequiresDynamicPages; }
            set { _validateIfRequiresDynamicPages = value; }

        }
    }
}
