/*
 * Typed list of BaseFlatTraceEntity items, with an empty constructor and one that fills the list
 * from an existing sequence through the base list constructor.
 */
using System.Collections.Generic;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    public class BaseFlatTraceEntityList : BaseEntityList<BaseFlatTraceEntity>
    {
        public BaseFlatTraceEntityList()
            : base()
        {
        }

        public BaseFlatTraceEntityList(IEnumerable<BaseFlatTraceEntity> collection)
            : base(collection)
        {
        }
    }
}
