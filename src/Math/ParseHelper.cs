/*
 * Three overloads parse a string into long, int or bool. Each returns the given default when the
 * string is null or empty or is rejected by the type's TryParse, so callers never see a parse
 * exception.
 */
using System;

namespace Quasaren.Core.Math
{
    public static class ParseHelper
    {

        public static Int64 ParseWithDefault(string s, Int64 defaultValue)
        {


            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            Int64 result;

            if (Int64.TryParse(s, out result))
            {
                return result;
            }

            return defaultValue;
        }


        public static int ParseWithDefault(string s, int defaultValue)
        {

            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            int result;

            if (int.TryParse(s, out result))
            {
                return result;
            }

            return defaultValue;
        }

        public static Boolean ParseWithDefault(string s, Boolean defaultValue)
        {


            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            Boolean result;

            // Boolean.TryParse accepts "true" or "false" in any letter case, but not "1" or "yes",
            // which return the default.
            if (Boolean.TryParse(s, out result))
            {
                return result;
            }

            return defaultValue;
        }

    }
}
