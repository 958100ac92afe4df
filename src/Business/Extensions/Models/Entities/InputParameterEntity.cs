using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    public class InputParameterEntity
    {
        /// <summary>
        /// The parameterless constructor is needed for XML serialization.
        /// </summary>
        public InputParameterEntity()
        {
        }

        /// <summary>
        /// Values are stored as given, with no checks on null type, null name or position.
        /// </summary>
        public InputParameterEntity(Type type, Object value, string name, int position)
        {
            Type = type;
            Value = value;
            Name = name;
            Position = position;
        }

        /// <summary>
        /// Obtient ou définit le type du parametre
        /// </summary>
        [XmlIgnore]
        public Type Type { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur du paramètre
        /// </summary>    
        [XmlElement]
        public object Value { get; set; }

        /// <summary>
        /// Obtient ou définit le nom du paramètre
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Obtient ou définit la position du paramètre
        /// </summary>
        [XmlAttribute]
        public int Position { get; set; }
    }
}
