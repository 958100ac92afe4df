/*
 * Callback taking one item of type T; contravariant in T.
 */
namespace Quasaren.Core.Threading
{
    public delegate void ForEachBodyDelegate<in T>(T t);
}
