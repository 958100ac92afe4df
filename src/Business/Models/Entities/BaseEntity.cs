/*
 * Empty serializable base for entity types; BaseEntityList limits its items to this type.
 */
using System;
using System.Runtime.Serialization;

namespace Quasaren.Core.Business.Models.Entities
{
    [Serializable]
    [DataContract]
    public class BaseEntity
    {
        #region Constructors

        public BaseEntity()
        {
        }

        #endregion
    }
}
