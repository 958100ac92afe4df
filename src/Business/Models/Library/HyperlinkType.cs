namespace Quasaren.Core.Business.Models.Library
{
    /// <summary>
    /// Possible types of hyperlinks
    /// </summary>
    public enum HyperlinkType
    {
        /// <summary>
        /// Internal hyperlink 
        /// </summary>
        Internal,

        /// <summary>
        /// External hyperlink (http(s)://...)
        /// </summary>
        External,

        /// <summary>
        /// E-Mail hyperlink
        /// </summary>
        Mail,

        /// <summary>
        /// Pop-In hyperlink
        /// </summary>
        PopIn
    }
}
