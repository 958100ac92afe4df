/*
 * A typed list of FontFamilyEntity items. Both constructors pass straight through to
 * BaseEntityList, and the second copies the given sequence into the list.
 */
using System;
using System.Collections.Generic;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Drawing.Models.Entities
{
    [Serializable]
    public class FontFamilyEntityList : BaseEntityList<FontFamilyEntity>
    {
        public FontFamilyEntityList()
        { }

        public FontFamilyEntityList(IEnumerable<FontFamilyEntity> collection)
            : base(collection)
        { }


    }
}
