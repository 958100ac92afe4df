using System;
using System.Globalization;

using Quasaren.Core.Business.Extensions.Globalization;

namespace Quasaren.Core.Business.Contract
{
	/// <summary>
	/// Defines the capabilities to manage the cultures and UI cultures used by requests.
	/// </summary>
	public interface ICultureManager : IBaseContract
	{
		/// <summary>
		/// Is fired when the CurrentCulture used to launch request is changed.
		/// </summary>
		event CultureSelectionChangedEventHandler CurrentCultureChanged;

		/// <summary>
		/// Is fired when the CurrentUICulture used to launch request is changed.
		/// </summary>
		event CultureSelectionChangedEventHandler CurrentUICultureChanged;

		/// <summary>
		/// Is fired when the SiteSupportedCulture used to launch request is changed.
		/// </summary>
		event SiteSupportedCultureListChangedEventHandler SiteSupportedCultureChanged;

		/// <summary>
		/// Is fired when the DefaultCulture used to launch request is changed.
		/// </summary>
		event DefaultCultureChangedEventHandler DefaultCultureChanged;

		/// <summary>
		/// When overridden in a deriving class, gets the identifier of the current instance of ICultureManager.
		/// </summary>
		Guid Identifier
		{
			// Lets callers and event handlers tell manager instances apart; read-only in the
			// contract.
			get;
		}

		/// <summary>
		/// When overridden in a deriving class, gets or sets the CurrentCulture.
		/// </summary>
		CultureInfo CurrentCulture
		{
			// The current culture is exposed both as a CultureInfo and, through
			// CurrentCultureName, as a name string.
			get;
			// CurrentCultureChanged is documented as fired when the culture used for requests
			// changes.
			set;
		}

		/// <summary>
		/// When overridden in a deriving class, gets or sets the CurrentCultureName.
		/// </summary>
		string CurrentCultureName
		{
			get;
			set;
		}

		/// <summary>
		/// When overridden in a deriving class, gets or sets the CurrentUICulture.
		/// </summary>
		CultureInfo CurrentUICulture
		{
			// The UI culture is likewise exposed both as a CultureInfo and, through
			// CurrentUICultureName, as a name string.
			get;
			// CurrentUICultureChanged is documented as fired when the UI culture used for requests
			// changes.
			set;
		}

		/// <summary>
		/// When overridden in a deriving class, gets or sets the CurrentUICultureName.
		/// </summary>
		string CurrentUICultureName
		{
			get;
			set;
		}
		/// <summary>
		/// When overridden in a deriving class, gets or sets the SupportedCultures.
		/// </summary>
		string[] SupportedCultures
		{
			// Names in preference order, as IsCultureSupported and FindBestCultureMatch expect;
			// IsCultureSupported compares names without regard to case.
			get;
			// SiteSupportedCultureChanged is documented as fired when the supported culture list
			// changes.
			set;
		}

		/// <summary>
		/// When overridden in a deriving class, gets or sets the DefaultCulture.
		/// </summary>
		string DefaultCulture
		{
			// Held as a culture name, not a CultureInfo; it plays the role of the fallback that
			// FindBestCultureMatch uses when the supported list is empty.
			get;
			// DefaultCultureChanged is documented as fired when the default culture changes.
			set;
		}

		/// <summary>
		/// When overridden in a deriving class, sets the culture context for the specified request.
		/// </summary>
		/// <param name="currentCulture">CurrentCulture that need to be set</param>
		/// <param name="currentUICulture">CurrentUICulture that need to be set</param>
		void SetRequestsCultures(CultureInfo currentCulture, CultureInfo currentUICulture);

		/// <summary>
		/// When overridden in a deriving class, checks if the CurrentCulture and CurrentUICulture requested is supported by the site or not.
		/// Returns true if the culture or UICulture belongs to one of the supportedCultures, otherwise false.
		/// All the comparisons are case insensitive.
		/// </summary>
		/// <param name="currentCulture">CurrentCulture or CurrentUICulture to validate.</param>
		/// <param name="supportedCultures">Is an ordered list of supported cultures.</param>
		/// <returns>It returns true if supportedCultue contains the CurrentCulture or CurrentUICulture, otherwise false.</returns>
		bool IsCultureSupported(string currentCulture, string[] supportedCultures);

		/// <summary>
		/// When overridden in a deriving class, returns the best supported culture to be served.
		/// </summary>
		/// <param name="supportedCultures">The supported cultures by the Server. Must be in preferential order.</param>
		/// <param name="defaultSupportedCulture">The server's supported culture to use if the list is empty.</param>
		/// <param name="clientSupportedCultures">The user's culture preferences. Must be in preferential order.</param>
		/// <returns>Returns the best culture that corresponds both to client and Server support.</returns>
		string FindBestCultureMatch(string[] supportedCultures, string defaultSupportedCulture, string[] clientSupportedCultures);

		/// <summary>
		/// When overridden in a deriving class, gets the supported cultureInfo and default culture, by reading it from the config file.
		/// An out parameter is supportedCulture which returns the list of supported cultures 
		/// and an out parameters defaultSupportedCulture which returns the string name of the defaultSupportedCulture
		/// </summary>
		/// <param name="supportedCultures">An out parameter is supportedCulture which returns the list of supported cultures</param>
		/// <param name="defaultSupportedCulture">An out parameters defaultSupportedCulture which returns the string name of the defaultSupportedCulture</param>
		void GetSupportedCultures(out string[] supportedCultures, out string defaultSupportedCulture);

		/// <summary>
		/// When overridden in a deriving class, gets the cultures that are listed by the client. may throw FormatException if not able to parse the input
		/// </summary>
		/// <returns>Returns an array of UI Cultures from th client as passed in HTTP Headers</returns>
		string[] GetClientSupportedCultures();

		/// <summary>
		/// Raises the event fired when the CurrentCulture used to launch request is changed.
		/// </summary>
		/// <param name="args">The arguments containning the CurrentCultureAPI and the culture that is changed.</param>
		void RaiseCurrentCultureChanged(CultureSelectionChangedEventArgs args);

		/// <summary>
		/// Raises the event fired when the CurrentUICulture used to launch request is changed.
		/// </summary>
		/// <param name="args">The arguments containning the CurrentUICultureAPI and the culture that is changed.</param>
		void RaiseCurrentUICultureChanged(CultureSelectionChangedEventArgs args);
	}
}
