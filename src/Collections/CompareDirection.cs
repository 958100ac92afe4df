namespace Quasaren.Core.Collections
{
    /// <summary>
    /// Specifies the direction in which the comparision takes place.
    /// </summary>
    public enum CompareDirection
    {
        /// <summary>
        /// Ascending sort direction
        /// </summary>
        Ascending,

        /// <summary>
        /// Descending sort direction
        /// </summary>
        Descending
    }
}
