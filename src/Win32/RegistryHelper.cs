/*
 * Opens or creates registry subkeys for writing and sets a subkey's default value. SetKeyValue
 * builds on GetRegistryKey and writes only when the stored value differs. The existed flag tells
 * the caller whether anything was already in place. The returned key is open, and closing it is
 * left to the caller.
 */
using System;

using Microsoft.Win32;


namespace Quasaren.Core.Win32
{
	public static class RegistryHelper
	{
		#region Public Methods

		/// <summary>
		/// Opens the subkey writable. If it is missing, creates it, closes the key CreateSubKey
		/// returned and reopens it writable. existed is false only in that case.
		/// </summary>
		public static RegistryKey GetRegistryKey(RegistryKey keyParent, string subKeyName, out bool existed)
		{
			RegistryKey keySubKey = keyParent.OpenSubKey(subKeyName, true);
			if (keySubKey == null)
			{
				keyParent.CreateSubKey(subKeyName).Close();
				keySubKey = keyParent.OpenSubKey(subKeyName, true);
				existed = false;
			}
			else
			{
				existed = true;
			}
			return keySubKey;
		}

		/// <summary>
		/// existed stays true only when the key already existed and its default value already
		/// equaled subKeyValue. In every other case the value is written and existed is false.
		/// </summary>
		public static RegistryKey SetKeyValue(RegistryKey keyParent, string subKeyName, string subKeyValue, out bool existed)
		{
			RegistryKey keySubKey = GetRegistryKey(keyParent, subKeyName, out existed);

			// An empty name reads the key's default value; a non-string or missing value always
			// leads to a write.
			object currentValue = keySubKey.GetValue(String.Empty);
			if (currentValue is string)
			{
				string value = currentValue as string;

				if (value != null && value.Equals(subKeyValue))
				{
					return keySubKey;
				}
			}

			keySubKey.SetValue(String.Empty, subKeyValue);
			existed = false;
			return keySubKey;
		}

		#endregion
	}
}
