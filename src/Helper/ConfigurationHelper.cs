using System;
using System.Configuration;
using System.Linq;

namespace Quasaren.Core.Helper
{
	/// <summary>
	/// Helper pour récupérer des paramètres de configuration
	/// </summary>
	public static class ConfigurationHelper
	{
		/// <summary>
		/// Obtient une section dans le fichier du configuration
		/// </summary>
		/// <typeparam name="tValue"></typeparam>
		/// <param name="name">Nom de la section</param>
		/// <param name="throwExceptionIfNotExist">True : lève une exception si la section n'est pas présnete dans le fichier de configuration, sinon False</param>
		/// <returns></returns>
		public static tValue GetSection<tValue>(string name, bool throwExceptionIfNotExist)
		{
			// An error while loading the section, such as malformed configuration, reaches the
			// caller.
			object value = ConfigurationManager.GetSection(name);
			if (value == null)
			{
				// A missing section throws only on request; otherwise callers get default(tValue),
				// which is null for reference types.
				if (throwExceptionIfNotExist)
				{
					throw new ArgumentException(string.Format("La section de configuration '{0}' n'existe pas", name));
				}
				else
				{
					return default(tValue);
				}
			}
			// A section of another type throws InvalidCastException here.
			return (tValue)value;
		}

		/// <summary>
		/// Convenient method to get a setting from appSetting
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetApplicationSetting(string key)
		{
			return ConfigurationManager.AppSettings[key];
		}

		/// <summary>
		/// Convenient method to get a setting from appSetting with default value
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetApplicationSetting(string key, string defaultValue)
		{
			// A missing or empty setting both give defaultValue; the setting is read twice.
			return string.IsNullOrEmpty(ConfigurationManager.AppSettings[key]) ? defaultValue : ConfigurationManager.AppSettings[key];
		}
	}
}
