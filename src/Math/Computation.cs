/*
 * Turns a comparison operator written as text into a test on the sign of value1.CompareTo(value2),
 * so callers can pick the comparison at run time.
 */
using System;

namespace Quasaren.Core.Math
{
    public static class Computation
    {
        /// <summary>
        /// MEthod compare two type with deffent startegy
        /// </summary>
        public static bool DynamicComparaison(IComparable value1, IComparable value2 ,string strOperator)
        {

            bool result = false;
            
            // Trimming lets padded operators such as " >= " still match.
            switch (strOperator.Trim())
            {
                case ">":
                    // For example, 5 against 3 gives a positive CompareTo result, so ">" yields
                    // true.
                    result = (value1.CompareTo(value2) > 0);
                    break;
                case "<":
                    result = (value1.CompareTo(value2) < 0);
                    break;
                case "<=":
                    result = (value1.CompareTo(value2) <= 0);
                    break;
                case ">=":
                    result = (value1.CompareTo(value2) >= 0);
                    break;
                case "<>":
                case "!=":
                    result = (value1.CompareTo(value2) != 0);
                    break;
                case "=":
                case "==":
                    result = (value1.CompareTo(value2) == 0);
                    break;
                // Any other operator, such as "=>", leaves the result false.
                default:
                    break;
            }

            return result;
        }
        
    }
}
