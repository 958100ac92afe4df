/*
 * Carries the old and new selected language strings as event data; both are set once by the
 * constructor and can only be read afterwards.
 */
using System;
using System.Windows;
using System.Resources;

namespace Quasaren.Core.Business.Extensions.Globalization
{
	public class CultureSelectionChangedEventArgs : EventArgs
	{
		public string OldSelectedLanguage
		{
			get { return _oldSelectedLanguage; }
		}

		public string NewSelectedLanguage
		{
			get { return _newSelectedLanguage; }
		}

		string _oldSelectedLanguage = String.Empty;
		string _newSelectedLanguage = String.Empty;

		public CultureSelectionChangedEventArgs(string oldCulture, string newCulture)
		{
			_oldSelectedLanguage = oldCulture;
			_newSelectedLanguage = newCulture;
		}
	}

}
