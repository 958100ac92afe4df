namespace Quasaren.Core.Business.Contract
{
    /// <summary>
    /// Marker of every service contract and of the managers that implement one.
    /// </summary>
    public interface IBaseContract
    {
    }
}
