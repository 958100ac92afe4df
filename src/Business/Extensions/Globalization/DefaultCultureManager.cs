/*
 * Keeps the current cultures on Thread.CurrentThread, so each thread sees its own culture. The
 * supported list and the default culture are fields of the instance. The constructor first loads
 * that list and default, from the cultureManager section or else from app settings. It then
 * applies any data and UI culture names found in app settings. The setters raise their change
 * events only when the name or list really differs. FindBestCultureMatch picks a server culture
 * from a client list, such as the one GetClientSupportedCultures reads from Accept-Language.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using Quasaren.Core.Business.Contract;

namespace Quasaren.Core.Business.Extensions.Globalization
{
	/// <summary>
	/// The culture manager the cultureManager section names by default: the cultures of the
	/// current thread (the request's), the supported and default cultures of the section, else of
	/// the app settings CultureConst names.
	/// </summary>
	public class DefaultCultureManager : ICultureManager
	{
		#region Fields

		/// <summary>
		/// A new Guid is made for each instance, so two managers never share an identifier.
		/// </summary>
		private readonly Guid _identifier = Guid.NewGuid();
		private string[] _supportedCultures;
		private string _defaultCulture;

		#endregion

		#region Constructors

		public DefaultCultureManager()
		{
			// GetSupportedCultures always yields an array, never null. The SupportedCultures
			// setter needs this, because it calls SequenceEqual on the old array.
			GetSupportedCultures( out _supportedCultures , out _defaultCulture );
			string dataCulture = ConfigurationManager.AppSettings[ CultureConst.AppSettingDataCultureID ];
			string uiCulture = ConfigurationManager.AppSettings[ CultureConst.AppSettingUICultureID ];
			// A setting is applied only when present. A missing one leaves the thread's culture
			// alone, while the name setters would turn null into the invariant culture.
			if ( dataCulture != null )
			{
				CurrentCultureName = dataCulture;
			}
			if ( uiCulture != null )
			{
				CurrentUICultureName = uiCulture;
			}
		}

		#endregion

		#region Events

		public event CultureSelectionChangedEventHandler CurrentCultureChanged;

		public event CultureSelectionChangedEventHandler CurrentUICultureChanged;

		public event SiteSupportedCultureListChangedEventHandler SiteSupportedCultureChanged;

		public event DefaultCultureChangedEventHandler DefaultCultureChanged;

		#endregion

		#region Properties

		public Guid Identifier
		{
			get { return _identifier; }
		}

		public CultureInfo CurrentCulture
		{
			get { return Thread.CurrentThread.CurrentCulture; }
			set
			{
				// The old name is read before the assignment, so the event can carry both names.
				// Setting another culture object with the same name raises nothing.
				string oldName = Thread.CurrentThread.CurrentCulture.Name;
				Thread.CurrentThread.CurrentCulture = value;
				if ( oldName != value.Name )
				{
					RaiseCurrentCultureChanged( new CultureSelectionChangedEventArgs( oldName , value.Name ) );
				}
			}
		}

		public string CurrentCultureName
		{
			get { return CurrentCulture.Name; }
			// A null name becomes the invariant culture id. An unknown name makes the CultureInfo
			// constructor throw an ArgumentException.
			set { CurrentCulture = new CultureInfo( value ?? CultureConst.InvariantCultureID ); }
		}

		public CultureInfo CurrentUICulture
		{
			get { return Thread.CurrentThread.CurrentUICulture; }
			set
			{
				string oldName = Thread.CurrentThread.CurrentUICulture.Name;
				Thread.CurrentThread.CurrentUICulture = value;
				if ( oldName != value.Name )
				{
					RaiseCurrentUICultureChanged( new CultureSelectionChangedEventArgs( oldName , value.Name ) );
				}
			}
		}

		public string CurrentUICultureName
		{
			get { return CurrentUICulture.Name; }
			set { CurrentUICulture = new CultureInfo( value ?? CultureConst.InvariantCultureID ); }
		}

		public string[] SupportedCultures
		{
			get { return _supportedCultures; }
			set
			{
				// The comparison depends on order: swapping {"fr-FR","en-US"} for
				// {"en-US","fr-FR"} counts as a change. A null value throws here, before the field
				// changes.
				bool changed = !_supportedCultures.SequenceEqual( value );
				_supportedCultures = value;
				if ( changed && SiteSupportedCultureChanged != null )
				{
					SiteSupportedCultureChanged( value );
				}
			}
		}

		public string DefaultCulture
		{
			get { return _defaultCulture; }
			set
			{
				// The comparison is ordinal and case-sensitive, so "fr-FR" replaced by "FR-fr"
				// raises the event.
				bool changed = _defaultCulture != value;
				_defaultCulture = value;
				if ( changed && DefaultCultureChanged != null )
				{
					DefaultCultureChanged( value );
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The data culture is set first, so its change event fires before the UI culture's.
		/// </summary>
		public void SetRequestsCultures( CultureInfo currentCulture , CultureInfo currentUICulture )
		{
			CurrentCulture = currentCulture;
			CurrentUICulture = currentUICulture;
		}

		public bool IsCultureSupported( string currentCulture , string[] supportedCultures )
		{
			// Only whole names are matched, ignoring case: "fr-CA" is not supported by a list that
			// holds just "fr".
			return supportedCultures.Any( c => string.Equals( c , currentCulture , StringComparison.OrdinalIgnoreCase ) );
		}

		/// <summary>
		/// The first client culture the server supports, itself or through its neutral parent
		/// ("fr" for "fr-CA"); else the server's first supported culture.
		/// </summary>
		public string FindBestCultureMatch( string[] supportedCultures , string defaultSupportedCulture , string[] clientSupportedCultures )
		{
			// With no server list, the given default is returned, even when it is null.
			if ( supportedCultures == null || supportedCultures.Length == 0 )
			{
				return defaultSupportedCulture;
			}
			foreach ( string clientCulture in clientSupportedCultures ?? new string[ 0 ] )
			{
				// The neutral part is the text before the first dash: "fr-CA" gives "fr", and "fr"
				// stays "fr". Each client culture is tried exactly, then neutral, before the next
				// one. So with client {"de-DE","fr-CA"} and server {"fr","en-US"}, the result is
				// "fr".
				string neutral = clientCulture.Split( '-' )[ 0 ];
				string match = supportedCultures.FirstOrDefault( c => string.Equals( c , clientCulture , StringComparison.OrdinalIgnoreCase ) )
					?? supportedCultures.FirstOrDefault( c => string.Equals( c , neutral , StringComparison.OrdinalIgnoreCase ) );
				if ( match != null )
				{
					return match;
				}
			}
			// This fallback ignores defaultSupportedCulture.
			return supportedCultures[ 0 ];
		}

		public void GetSupportedCultures( out string[] supportedCultures , out string defaultSupportedCulture )
		{
			var section = ConfigurationManager.GetSection( CultureManagerConfigurationSection.Name ) as CultureManagerConfigurationSection;
			if ( section != null )
			{
				supportedCultures = section.SupportedCultures.Cast<CultureElement>().Select( c => c.Name ).ToArray();
				defaultSupportedCulture = section.DefaultCulture.Name;
			}
			else
			{
				// The setting may use commas or semicolons: "fr-FR; en-US,," gives
				// {"fr-FR","en-US"}. A missing setting gives an empty array.
				supportedCultures = ( ConfigurationManager.AppSettings[ CultureConst.AppSettingSupportedCultures ] ?? string.Empty )
					.Split( new[] { ',' , ';' } , StringSplitOptions.RemoveEmptyEntries ).Select( c => c.Trim() ).ToArray();
				defaultSupportedCulture = ConfigurationManager.AppSettings[ CultureConst.AppSettingDefaultCulture ] ?? CultureConst.InvariantCultureID;
			}
		}

		/// <summary>
		/// The client's cultures from the request's Accept-Language header, in its order and
		/// without their quality values; none outside a request.
		/// </summary>
		public string[] GetClientSupportedCultures()
		{
			HttpContext context = HttpContext.Current;
			if ( context == null || context.Request.UserLanguages == null )
			{
				return new string[ 0 ];
			}
			// A quality value is cut off, so "fr-CA;q=0.8" becomes "fr-CA". Entries keep the
			// header's order and are not sorted by quality.
			return context.Request.UserLanguages.Select( l => l.Split( ';' )[ 0 ].Trim() ).ToArray();
		}

		public void RaiseCurrentCultureChanged( CultureSelectionChangedEventArgs args )
		{
			if ( CurrentCultureChanged != null )
			{
				CurrentCultureChanged( this , args );
			}
		}

		public void RaiseCurrentUICultureChanged( CultureSelectionChangedEventArgs args )
		{
			if ( CurrentUICultureChanged != null )
			{
				CurrentUICultureChanged( this , args );
			}
		}

		#endregion
	}
}
