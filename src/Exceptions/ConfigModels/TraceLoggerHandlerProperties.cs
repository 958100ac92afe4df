using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Exceptions.ConfigModels
{
    public class TraceLoggerHandlerProperties
    {
        #region Attributes

        /// <summary>
        /// Indicates if the Handler is Enabled or not
        /// </summary>
        [XmlAttribute()]
        public string Enabled { 
            get;
            set;
        }

        #endregion

        #region Constrcutor
        public TraceLoggerHandlerProperties()
        {
        }
        #endregion

        #region Sugar methodes

        /// <summary>
        /// Indicates if the Handler is Enabled or not
        /// </summary>
        [XmlIgnore()]
        public bool IsEnabled
        {
            get {
                // Only the text "false", in any letter case, disables the handler. Null, empty or
                // any other value counts as enabled.
                return !string.Equals(Enabled, false.ToString(), StringComparison.CurrentCultureIgnoreCase);
            }
        }
        
        #endregion

    }
}
