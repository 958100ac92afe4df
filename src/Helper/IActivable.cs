using System;

namespace Quasaren.Core.Helper
{
    /// <summary>
    /// Entities with a publication period bounded by ActiveFrom and ActiveTo.
    /// </summary>
    public interface IActivable
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating the begin of the period this entity is published.
        /// </summary>
        /// <value>Datetime</value>
        DateTime ActiveFrom
        {
            // Both bounds are non-nullable, so every entity always carries a start and an end
            // value.
            get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating the end of the period this entity is published.
        /// </summary>
        /// <value>Datetime</value>
        DateTime ActiveTo
        {
            get; set; }

        #endregion Properties
    }
}
