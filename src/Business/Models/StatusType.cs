using System;

namespace Quasaren.Core.Business.Models
{
    /// <summary>
    /// Specifies the available types of availability status
    /// </summary>
    [Flags]
    public          enum StatusType
    {
        /// <summary>
        /// Flags values, so they combine bitwise, e.g. Publish | Invisible = 5; None = 0 matches
        /// nothing when tested with HasFlag.
        /// </summary>
        None = 0,
        Publish = 1,
        Construction = 2,
        Invisible = 4,
        /// <summary>
        /// Equals 8, the next free bit after Invisible = 4.
        /// </summary>
        UseDefaultCulture = 1 << 3,
        /// <summary>
        /// A culture-selection flag like UseDefaultCulture, not a row status: the LINQ status
        /// filter leaves it out.
        /// </summary>
        InvaliteCulturedObject = 1 << 4
    };
}
