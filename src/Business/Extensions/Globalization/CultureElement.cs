using System.Configuration;

namespace Quasaren.Core.Business.Extensions.Globalization
{
	/// <summary>
	/// One supported culture of the cultureManager section, by its name ("fr-FR").
	/// </summary>
	public class CultureElement : ConfigurationElement
	{
		[ConfigurationProperty( "name" , IsKey = true , IsRequired = true )]
		public string Name
		{
			get
			{
				return ( string ) this[ "name" ];
			}
		}
	}
}
