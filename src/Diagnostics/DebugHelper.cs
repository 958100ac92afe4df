/*
 * Argument guards that return nothing on success and throw on failure, putting the given name into
 * the exception. Each check raises its own exception type: ArgumentNullException for null or
 * blank, IndexOutOfRangeException for a non-positive number, ArgumentOutOfRangeException for an
 * empty Guid or undefined enum value, ArgumentException for a failed predicate, and a plain
 * Exception for a bad email.
 */
using System;
using System.Text.RegularExpressions;

namespace Quasaren.Core.Diagnostics
{
    public static class DebugHelper
    {
        public static void AssertNotNull(object o, string name)
        {
            if (o == null)
            {
                throw new ArgumentNullException(name ?? string.Empty);
            }
        }

        /// <summary>
        /// Zero fails as well: 0 and -3 throw and 1 passes; the message is the number, a colon and
        /// the name, e.g. "0 : count".
        /// </summary>
        public static void AssertNoneZeroPositive(int number, string name)
        {
            if (number <= 0)
            {
                throw new IndexOutOfRangeException(number + " : " + name);
            }
        }

        public static void AssertIsValidEmail(string email, string name)
        {
            string pattern = @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";
            Regex reg = new Regex(pattern);

            if (!reg.IsMatch(email))
            {
                throw new Exception(name);
            }
        }

        public static void AssertNotNullNorEmpty(string s, string name)
        {
            AssertNotNull(s, name);

            // The null check has to come first because Trim on null would throw; after trimming, a
            // whitespace-only string such as "  " fails just like "".
            if (string.IsNullOrEmpty(s.Trim()))
            {
                throw new ArgumentNullException(name ?? string.Empty);
            }
        }

        public static void AssertNotNullNorEmpty(Guid guid, string name)
        {
            // The Guid is boxed for AssertNotNull and a boxed struct is never null, so only the
            // Guid.Empty comparison can fail.
            AssertNotNull(guid, name);

            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentOutOfRangeException(name ?? string.Empty);
            }
        }

        public static void AssertIsDefined<T>(object value, string name)
        {
            Type t = typeof(T);

            if (!t.IsEnum)
            {
                throw new NotSupportedException("T must be an Enum");
            }

            // Enum.IsDefined takes either a member name string or a value of the enum type or its
            // underlying type; a combination of flags that is not itself a declared member returns
            // false.
            if (!Enum.IsDefined(t, value))
            {
                throw new ArgumentOutOfRangeException(name ?? string.Empty);
            }
        }

        public static void Assert<T>(T t, Predicate<T> pred, string name)
        {
            // The concatenation is evaluated before ??, so the name passed on is never null; a
            // null name gives "Predicate of : ".
            AssertNotNull(pred, "Predicate of : " + name ?? string.Empty);

            if (!pred(t))
            {
                throw new ArgumentException(name ?? string.Empty);
            }
        }

    }
}
