/*
 * Holds a fixed culture identifier and the application-setting key names for the data, UI, default
 * and supported cultures. It also defines delegate types for notifying changes to the culture
 * selection, the default culture or the supported culture list.
 */
namespace Quasaren.Core.Business.Extensions.Globalization
{
    /// <summary>
    /// Alle Text der hier zu finden sind duerfen nicht übersetzt werden.
    /// </summary>
    public static class CultureConst
    {
        public const string InvariantCultureID = "";

        public const string AppSettingDataCultureID = "CultureManager_DataCulture";

        public const string AppSettingUICultureID = "CultureManager_UICulture";

        public const string AppSettingSupportedCultures = "SupportedCultures";

        public const string AppSettingDefaultCulture = "CultureManager_DefaultCulture";
    }

    public delegate void CultureSelectionChangedEventHandler(object sender, CultureSelectionChangedEventArgs args);

    public delegate void DefaultCultureChangedEventHandler(string culture);

    public delegate void SiteSupportedCultureListChangedEventHandler(string[] suportedCultures);
}
