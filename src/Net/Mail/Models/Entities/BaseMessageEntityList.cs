/*
 * Serializable list of BaseMessageEntity items that relies on BaseEntityList for its behaviour.
 */
using System;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Net.Mail.Models.Entities
{
    [Serializable()]
    public class BaseMessageEntityList : BaseEntityList<BaseMessageEntity>
    {
        public BaseMessageEntityList()
        { }
    }
}
