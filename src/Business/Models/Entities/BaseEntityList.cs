/*
 * A generic List limited to BaseEntity subtypes. It can be built empty, or from a sequence whose
 * items are copied into the new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quasaren.Core.Business.Models.Entities
{
    [Serializable]
    public class BaseEntityList<T> : List<T> where T : BaseEntity
    {
        public BaseEntityList(IEnumerable<T> collection) : base(collection)
        {
        }

        public BaseEntityList()
        {
        }
    }
}
