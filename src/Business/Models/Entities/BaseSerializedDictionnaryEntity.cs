using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Quasaren.Core.Collections.Generic;

namespace Quasaren.Core.Business.Models.Entities
{
    /// <summary>
    /// <c>BaseSerializedDictionnaryEntity</c> represent a serializable tree applied as a model entity.
    /// </summary>
    /// <typeparam name="Tkey">The key type.</typeparam>
    /// <typeparam name="Tvalue">The value type.</typeparam>
    [Serializable]
    public class BaseSerializedDictionnaryEntity<Tkey, Tvalue> : XmlSerializableDictionary<Tkey, Tvalue>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseSerializedDictionnaryEntity&lt;Tkey, Tvalue&gt;"/> class.
        /// </summary>
        public BaseSerializedDictionnaryEntity()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseSerializedDictionnaryEntity&lt;Tkey, Tvalue&gt;"/> class.
        /// </summary>
        /// <param name="dictionnary">The dictionnary to use to populate the dictionnary.</param>
        public BaseSerializedDictionnaryEntity(Dictionary<Tkey, Tvalue> dictionnary)
            : base (dictionnary)
        { }
    }
}
