/*
 * Parameterless void callback; same shape as DoBodyDelegate, yet a distinct type.
 */
namespace Quasaren.Core.Threading
{
    public delegate void StartAsyncDelegate();
}
