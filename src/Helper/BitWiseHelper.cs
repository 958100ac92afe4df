/*
 * Tests, sets and clears bit flags on an enum value by converting both operands to int, combining
 * them bitwise, and turning the result back into the enum with EnumHelper.Parse; SetFlag and
 * RemoveFlag return the target unchanged when CheckFlag shows nothing to do.
 */
using System;

namespace Quasaren.Core.Helper
{
    public static class BitWiseHelper<tEnum>
    {
        public static bool CheckFlag(tEnum target, tEnum check)
        {
            int targetInt = Convert.ToInt32(target);
            int checkInt = Convert.ToInt32(check);

            return CheckFlag(targetInt, checkInt);
        }

        public static bool CheckFlag(int targetInt, int checkInt)
        {
            // Zero is contained in every value bitwise, so it is given its own rule: a zero check
            // matches only a zero target, e.g. (0, 0) is true and (5, 0) false.
            if (checkInt == 0)
            {
                return (checkInt == 0 && targetInt == 0);
            }
            else
            {
                // Every bit of check must be set: target 5 (101) with check 4 gives true, with
                // check 6 (110) false.
                return ((targetInt & checkInt) == checkInt);
            }
        }

        public static tEnum SetFlag(tEnum target, tEnum setFlag)
        {
            if (!CheckFlag(target, setFlag))
            {
                int targetInt = Convert.ToInt32(target);
                int setFlagInt = Convert.ToInt32(setFlag);

                targetInt = targetInt | setFlagInt;

                return EnumHelper.Parse<tEnum>(targetInt);
            }

            return target;
        }

        public static tEnum RemoveFlag(tEnum target, tEnum removeFlag)
        {
            if (CheckFlag(target, removeFlag))
            {
                int targetInt = Convert.ToInt32(target);
                int removeFlagInt = Convert.ToInt32(removeFlag);

                // Clearing happens only when all bits of removeFlag are set: target 5 with
                // removeFlag 6 fails the check and returns 5, even though bit 4 is set.
                targetInt = targetInt & (~removeFlagInt);

                return EnumHelper.Parse<tEnum>(targetInt);
            }
            return target;
        }
    }
}
