/*
 * Holds one boolean, RequiresToStayDynamicPages, which XmlSerializer writes as an XML attribute
 * rather than an element; it stays false unless set.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Models.SiteCompiler
{
    [Serializable]
    public class CompilerResponseModel
    {
       
        private bool _requiresToStayDynamicPages = false;

        public CompilerResponseModel()
        { }

        [XmlAttribute]
        public bool RequiresToStayDynamicPages
        {
            get { return _requiresToStayDynamicPages; }
            set { _requiresToStayDynamicPages = value; }

        }
    }
}
