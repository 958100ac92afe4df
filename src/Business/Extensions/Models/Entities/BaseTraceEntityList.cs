/*
 * Serializable list type for trace entities that adds nothing to its generic base beyond two
 * constructors, one empty and one filled from a sequence.
 */
using System;
using System.Collections.Generic;
using Quasaren.Core.Business.Models.Entities;
using System.ComponentModel.DataAnnotations;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    public class BaseTraceEntityList : BaseEntityList<BaseTraceEntity>
    {
        public BaseTraceEntityList() : base() { }

        public BaseTraceEntityList(IEnumerable<BaseTraceEntity> collection) : base(collection) { }

    }
}
