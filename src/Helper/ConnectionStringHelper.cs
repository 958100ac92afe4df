using System.Data.SqlClient;

namespace Quasaren.Core.Helper
{
    /// <summary>
    /// Define the helper to build the connection string . 
    /// </summary>
    public static class ConnectionStringHelper
    {
        /// <summary>
        /// Build the SQL connection string .
        /// </summary>
        /// <param name="dataBaseHost">The database instance server name.</param>
        /// <param name="dataBaseName">The name of the database.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="connectionTimeOut">The connection timeout.</param>
        /// <returns>The connection string.</returns>
        public static string BuildSQLConnectionString(string dataBaseHost, string dataBaseName, string userName, string password, int connectionTimeOut)
        {
            // PersistSecurityInfo is true, so the password stays in ConnectionString after the
            // connection opens. SQL authentication is used because no integrated security is set.
            SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder()
            {
                DataSource = dataBaseHost,
                InitialCatalog = dataBaseName,
                PersistSecurityInfo = true,
                UserID = userName,
                Password = password,
                ConnectTimeout = connectionTimeOut,
                Pooling = true
            };
            // The builder escapes values that contain delimiters such as semicolons.
            return sqlConnectionStringBuilder.ToString();
        }
    }
}
