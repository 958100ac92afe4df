/*
 * Holds one traced object as a serializable record. It keeps the base trace's context and time,
 * plus a name and an XML text describing the object. XmlSerializer writes the record under an
 * Object root, with the name as an attribute and the description as an element.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    [XmlRoot("Object")]
    public class FlatTraceObjectEntity : BaseFlatTraceEntity
    {
        #region Members
        private string _objectName;
        private string _xmlDescription;
        #endregion

        #region Constructor
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to rebuild the entity when it
        /// deserializes.
        /// </summary>
        public FlatTraceObjectEntity()
        { }

        public FlatTraceObjectEntity(string context, DateTime time, string objectName, string xmlDescription)
            : base(context, time)
        {
            ObjectName = objectName;
            XmlDescription = xmlDescription; 
        } 
        #endregion

        #region Accessor
        /// <summary>
        /// Gets or sets the Object name .
        /// </summary>
        [XmlAttribute]
        public string ObjectName
        {
            get
            {
                return _objectName;
            }
            set
            {
                _objectName = value;
            }
        }

        /// <summary>
        /// Gets or sets the Xml description.
        /// </summary>
        [XmlElement]
        public string XmlDescription
        {
            get
            {
                return _xmlDescription;
            }
            set
            {
                _xmlDescription = value;
            }
        }
        #endregion

        /// <summary>
        /// Always returns "Object", the same word used as the XML root name.
        /// </summary>
        public override string Title
        {
            get { return "Object"; }
        }
    }
}
