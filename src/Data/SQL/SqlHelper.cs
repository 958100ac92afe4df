using System;
using System.Data.Common;
using System.Text;

namespace Quasaren.Core.Data.SQL
{
	public static class SqlHelper
	{
		#region Fields

		/// <summary>
		/// With Persist Security Info set, the password stays readable in the connection's
		/// ConnectionString after it opens.
		/// </summary>
		private const string templateConnectionString = @"Data Source={0};Initial Catalog={1};User ID={2};Password={3};Persist Security Info=true;";
		#endregion

		#region Functions

		public static string GetConnectionString(string server, string catalog, string userName, string password)
		{
			return String.Format(templateConnectionString, Quote(server), Quote(catalog), Quote(userName), Quote(password));
		}

		/// <summary>
		/// The value as a connection string writes it: quoted where a semicolon, a quote or spaces
		/// at its ends would change the string's keys.
		/// </summary>
		private static string Quote(string value)
		{
			var pair = new StringBuilder();
			DbConnectionStringBuilder.AppendKeyValuePair(pair, "k", value);
			return pair.ToString(2, pair.Length - 2);
		}

		#endregion
	}
}
