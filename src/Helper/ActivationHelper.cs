/*
 * Decides whether something is active at a moment by testing that the moment lies within a from–to
 * window. The entity overloads read the window from the entity, and the shortest overload uses the
 * local current time.
 */
using System;
using Quasaren.Core.Business.Models;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Helper
{
    public static class ActivationHelper
    {
        public static bool IsActive(DateTime activeFrom, DateTime activeTo, DateTime targetDateTime)
        {
            // Both ends are inclusive, so a target equal to activeTo is still active; if
            // activeFrom is after activeTo, no moment is active.
            return activeFrom <= targetDateTime && targetDateTime <= activeTo;
        }

        public static bool IsActive(BaseActivationEntity entity, DateTime targetDateTime)
        {
            return IsActive(entity.ActiveFrom, entity.ActiveTo, targetDateTime);
        }


        public static bool IsActive(BaseActivationEntity entity)
        {
            return IsActive(entity, DateTime.Now);
        }
    }
}
