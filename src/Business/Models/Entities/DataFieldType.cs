namespace Quasaren.Core.Business.Models.Entities
{
    /// <summary>
    /// Specifies value or reference type of entity property.
    /// </summary>
    public enum DataFieldType
    {
        /// <summary>
        /// The numbers may be stored or compared, so existing values must not be renumbered.
        /// </summary>
        Unknown = 0,
        Int = 1,
        String = 2,
        DateTime = 3,
        Double = 4,
        Binary = 5,
        Boolean = 6
    }
}
