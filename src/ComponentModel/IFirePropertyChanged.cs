namespace Quasaren.Core.ComponentModel
{
    /// <summary>
    /// Raises the property changed notification for the given property name.
    /// </summary>
    public interface IFirePropertyChanged
    {
        #region Methods

        /// <summary>
        /// Je nach PropertyName, muss man sich selector vom PropertyChangedEvent registrieren.
        /// </summary>
        void OnPropertyChanged(string propertyName);

        #endregion Methods
    }
}
