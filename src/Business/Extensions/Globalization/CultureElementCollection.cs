/*
 * Configuration collection that creates CultureElement entries and keys them by Name, with a
 * read-only positional indexer that casts each stored element back to CultureElement.
 */
using System.Configuration;

namespace Quasaren.Core.Business.Extensions.Globalization
{
	[ConfigurationCollection( typeof( CultureElement ) )]
	public class CultureElementCollection : ConfigurationElementCollection
	{
		protected override ConfigurationElement CreateNewElement ()
		{
			return new CultureElement();
		}

		protected override object GetElementKey ( ConfigurationElement element )
		{
			return ( ( CultureElement ) element ).Name;
		}

		public CultureElement this [ int index ]
		{
			get
			{
				return ( CultureElement ) BaseGet( index );
			}
		}
	}
}
