using System;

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
			return String.Format(templateConnectionString, server, catalog, userName, password);
		}

		#endregion
	}
}
