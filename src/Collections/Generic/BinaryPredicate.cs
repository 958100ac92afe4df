/*
 * Tests a pair of same-typed items; contravariant in T.
 */
namespace Quasaren.Core.Collections.Generic
{
    public delegate bool BinaryPredicate<in T>(T item1, T item2);
}
