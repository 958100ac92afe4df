/*
 * Strips accents by decomposing text to Unicode form D, dropping the combining marks split off,
 * and recomposing the rest to form C; a null text throws NullReferenceException.
 */
using System.Globalization;
using System.Text;

namespace Quasaren.Core.Text
{
    public static class StringHelper
    {
        /// <summary>
        /// The text without its accents: "é" gives "e".
        /// </summary>
        public static string RemoveDiacritics(string text)
        {
            var result = new StringBuilder();
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                // Only combining marks are dropped, so "é" (e plus U+0301) gives "e", while "ø",
                // which has no decomposition, stays as it is.
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    result.Append(c);
                }
            }
            return result.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
