/*
 * Callback that takes no arguments and returns no value.
 */
namespace Quasaren.Core.Threading
{
    public delegate void DoBodyDelegate();
}
