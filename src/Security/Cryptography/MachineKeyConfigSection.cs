using System.Net.Security;
using System.Configuration;

namespace Quasaren.Core.Security.Cryptography
{
	/// <summary>
	/// Reads the key and iv attributes as raw strings, and both are required. Loading the config
	/// fails if either one is absent.
	/// </summary>
	public class MachineKeyConfigSection : ConfigurationSection
	{
		/// <summary>
		/// Valeur de la clef de cryptographie de l'application
		/// </summary>
		[ConfigurationProperty("key", IsRequired = true)]
		public string Key
		{
			get { return (string)this["key"]; }
			set { this["key"] = value; }
		}

		/// <summary>
		/// Valeur de l'IV de cryptographie de l'application
		/// </summary>
		[ConfigurationProperty("iv", IsRequired = true)]
		public string IV
		{
			get { return (string)this["iv"]; }
			set { this["iv"] = value; }
		}
	}
}
