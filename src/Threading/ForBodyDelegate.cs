/*
 * Callback that receives a single int argument and returns nothing.
 */
namespace Quasaren.Core.Threading
{
    public delegate void ForBodyDelegate(int i);
}
