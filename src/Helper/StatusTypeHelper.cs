/*
 * Switches between two pairs of mutually exclusive flags inside a StatusType value through
 * BitWiseHelper: Construction or Publish for the revision mode, and Invisible or UseDefaultCulture
 * for the culture mode. When the requested flag is missing, each method clears its partner and
 * sets the requested flag, and all other flags keep their state. If the requested flag is already
 * set, the input comes back unchanged.
 */
using Quasaren.Core.Business.Models;

namespace Quasaren.Core.Helper
{
    public static class StatusTypeHelper
    {
        /// <summary>
        /// A revisionMode other than Construction or Publish falls out of the switch, and target is
        /// returned untouched.
        /// </summary>
        public static StatusType ChangeRevisionMode(StatusType target, StatusType revisionMode)
        {
            switch (revisionMode)
            {
                case StatusType.Construction:
                    if (!BitWiseHelper<StatusType>.CheckFlag(target, StatusType.Construction))
                    {
                        // Publish is cleared before Construction is set so that the value never
                        // ends up carrying both revision flags through this path.
                        StatusType statusType = BitWiseHelper<StatusType>.RemoveFlag(target, StatusType.Publish);
                        return BitWiseHelper<StatusType>.SetFlag(statusType, StatusType.Construction);
                    }
                    break;
                case StatusType.Publish:
                    if (!BitWiseHelper<StatusType>.CheckFlag(target, StatusType.Publish))
                    {
                        StatusType statusType = BitWiseHelper<StatusType>.RemoveFlag(target, StatusType.Construction);
                        return BitWiseHelper<StatusType>.SetFlag(statusType, StatusType.Publish);
                    }
                    break;

            }
            return target;
        }

        /// <summary>
        /// Behaves like ChangeRevisionMode for its two flags, but any other mode clears both
        /// culture flags instead of changing nothing.
        /// </summary>
        public static StatusType ChangeCultureMode(StatusType target, StatusType cultureMode)
        {
            switch (cultureMode)
            {
                case StatusType.Invisible:
                    if (!BitWiseHelper<StatusType>.CheckFlag(target, StatusType.Invisible))
                    {
                        StatusType statusType = BitWiseHelper<StatusType>.RemoveFlag(target, StatusType.UseDefaultCulture);
                        return BitWiseHelper<StatusType>.SetFlag(statusType, StatusType.Invisible);
                    }
                    break;
                case StatusType.UseDefaultCulture:
                    if (!BitWiseHelper<StatusType>.CheckFlag(target, StatusType.UseDefaultCulture))
                    {
                        StatusType statusType = BitWiseHelper<StatusType>.RemoveFlag(target, StatusType.Invisible);
                        return BitWiseHelper<StatusType>.SetFlag(statusType, StatusType.UseDefaultCulture);
                    }
                    break;
                default:
                    // For example, passing a mode with neither culture flag on a value carrying
                    // Invisible returns the value with Invisible and UseDefaultCulture both
                    // cleared.
                    StatusType alterStatusType = BitWiseHelper<StatusType>.RemoveFlag(target, StatusType.Invisible);
                    return BitWiseHelper<StatusType>.RemoveFlag(alterStatusType, StatusType.UseDefaultCulture); 
            }
            return target;
        }
    }
}
