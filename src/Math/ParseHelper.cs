using System;

namespace Quasaren.Core.Math
{
    public static class ParseHelper
    {

        /// <summary>
        /// Null, empty or unparseable text all return defaultValue; no overload throws.
        /// </summary>
        public static Int64 ParseWithDefault(string s, Int64 defaultValue)
        {


            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            Int64 ret;

            if (Int64.TryParse(s, out ret))
            {
                return ret;
            }

            return defaultValue;
        }


        public static int ParseWithDefault(string s, int defaultValue)
        {

            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            int ret;

            if (int.TryParse(s, out ret))
            {
                return ret;
            }

            return defaultValue;
        }

        /// <summary>
        /// Boolean.TryParse accepts only "true" or "false" in any case, so values such as "1" or
        /// "yes" fall back to the default.
        /// </summary>
        public static Boolean ParseWithDefault(string s, Boolean defaultValue)
        {


            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            Boolean ret;

            if (Boolean.TryParse(s, out ret))
            {
                return ret;
            }

            return defaultValue;
        }

    }
}
