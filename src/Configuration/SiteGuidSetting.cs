using System;
using System.Configuration;

namespace Quasaren.Core.Configuration
{
	public class SiteGuidSetting : ConfigurationSection
	{

		/// <summary>  
		/// The site guid.  
		/// </summary>  
		/// <returns>A valid implementation of the property value.</returns>  
		[ConfigurationProperty( "SiteGuid" , IsRequired = true )]
		public Guid SiteGuid
		{
			// Throws FormatException when the stored value is not a GUID. IsRequired makes a
			// missing attribute a configuration error.
			get { return new Guid( this [ "SiteGuid" ].ToString() ); }
			set { this [ "SiteGuid" ] = value.ToString(); }
		}
    }
}
