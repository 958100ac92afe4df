using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using Quasaren.Core.Diagnostics;
using System.Data;

namespace Quasaren.Core.Business.Manager.Data
{
    /// <summary>
    /// Base for data managers that open one SqlConnection per call and close it before returning,
    /// so no connection outlives a method.
    /// </summary>
    public abstract class BaseDataReaderManager : BaseDataManager
    {
        /// <summary>
        /// Returns the name of the connection string in the config file
        /// </summary>
        protected abstract string ConnectionStringName
        { get; }

        /// <summary>
        /// Returns the connection string from the config file
        /// </summary>
        protected virtual string ConnectionString
        {
            // Throws NullReferenceException when no connection string with this name is
            // configured.
            get { return ConfigurationManager.ConnectionStrings[ConnectionStringName].ConnectionString; }
        }

        #region SqlStatements

        #region Scalar Queries
        /// <summary>
        /// Executes a Scalar Sql Select Query and returns a value from the first found database record of type T or default of T if none is found
        /// </summary>
        /// <typeparam name="T">The queried results type to return</typeparam>
        /// <param name="cmdText">The sql statement to execute</param>
        /// <param name="parameters">The parameters to pass</param>
        /// <param name="transformer">A method to transform the sql result line of type Dictionary&lt;string,object&gt; to a specified Type T</param>
        /// <returns>The transformed result of T or default of T </returns>
        protected T ExecuteScalar<T>(string cmdText, List<SqlParameter> parameters, TransformSqlLineCallback<T> transformer)
        {
            // Reads every matching row and keeps only the first, so a query without TOP or a
            // narrow WHERE still transfers all rows.
            List<T> queryResult = ExecuteReader<T>(cmdText, parameters, transformer);

            if (queryResult != null && queryResult.Count > 0)
            {
                return queryResult[0];
            }
            // Returns default(T) when no row was found, which for value types cannot be told apart
            // from a real zero or false.
            return default(T);
        }
        #endregion

        #region Select Queries

        /// <summary>
        /// Executes a Sql Select Query and returns the found database records as a List of type T or an empty list if none is found
        /// </summary>
        /// <typeparam name="T">The queried result's type to return</typeparam>
        /// <param name="cmdText">The sql statement to execute</param>
        /// <param name="parameters">The parameters to pass</param>
        /// <param name="transformer">A method to transform the sql result line of type Dictionary&lt;string,object&gt; to a specified Type T</param>
        /// <returns>A List of T instances</returns>
        protected List<T> ExecuteReader<T>(string cmdText, List<SqlParameter> parameters, TransformSqlLineCallback<T> transformer)
        {
            // Column names are read once from the reader schema and reused for every row.
            List<string> columns = new List<string>();
            List<T> returnValue = new List<T>();
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = cmdText;
                    command.CommandType = CommandType.Text;
                    if (parameters != null && parameters.Count > 0)
                    {
                        // Null parameter values are replaced with DBNull.Value, because ADO.NET
                        // leaves a parameter with a null value unsent. This changes the caller's
                        // SqlParameter objects in place.
                        parameters.ForEach(x => x.Value = x.Value ?? DBNull.Value);
                        // The same SqlParameter instances are added to this command, so the caller
                        // cannot add them to a second command while this one holds them.
                        command.Parameters.AddRange(parameters.ToArray());
                    }

                    // The command is traced before opening the connection, so it is logged even
                    // when opening or executing fails.
                    TraceLogger.LogSql(command);

                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            columns.Add(reader.GetName(i));
                        }

                        while (reader.Read())
                        {
                            Dictionary<string, object> currentSqlResultLine = new Dictionary<string, object>();
                            foreach (string column in columns)
                            {
                                // If two result columns share a name, the later one overwrites the
                                // earlier, and the indexer returns the value of the first column
                                // with that name.
                                currentSqlResultLine[column] = reader[column];
                            }
                            // The transformer receives a fresh dictionary for each row, so it may
                            // keep the reference.
                            T item = transformer(currentSqlResultLine);
                            returnValue.Add(item);
                        }
                    }
                    connection.Close();
                }
            }

            return returnValue;
        }

        #endregion Select Queries

        #region StoredProceduresFunctions
        /// <summary>
        /// Runs a stored procedure without parameters and returns the first column of the first
        /// row, or null when there is no result set.
        /// </summary>
        protected object ExecuteStoredProc(string spName)
        {
            object returnValue = null;

            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = spName;
                    TraceLogger.LogSql(command);
                    connection.Open();
                    returnValue = command.ExecuteScalar();
                }
                connection.Close();

            }

            return returnValue;
        }
        #endregion StoredProceduresFunctions

        #region non-queries
        protected int ExecuteNonQuery(string cmdText, List<SqlParameter> parameters)
        {
            int lastPrimaryKeyId;
            // The identity value is discarded. SCOPE_IDENTITY is still appended to the statement.
            return ExecuteNonQuery(cmdText, parameters, out lastPrimaryKeyId);
        }

        /// <summary>
        /// Executes a non query, adding the ';Select SCOPE_IDENTITY()' to return value of the last primary key passed.
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="parameters"></param>
        /// <param name="lastPrimaryKeyId">The id of the inserted primary key if one was returned, otherwise 0.</param>
        /// <returns>Affected rows</returns>
        protected int ExecuteNonQuery(string cmdText, List<SqlParameter> parameters, out int lastPrimaryKeyId)
        {
            int returnValue = 0;
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Appending SCOPE_IDENTITY adds a result set to the batch. It is null when the
                    // statement inserted no row with an identity column, and then the key stays 0.
                    command.CommandText = cmdText + ";SELECT SCOPE_IDENTITY()";
                    command.CommandType = CommandType.Text;
                    if (parameters != null && parameters.Count > 0)
                    {
                        parameters.ForEach(x => x.Value = x.Value ?? DBNull.Value);
                        command.Parameters.AddRange(parameters.ToArray());
                    }

                    TraceLogger.LogSql(command);

                    // Assigned before the connection opens, so the out parameter has a value on
                    // every path.
                    lastPrimaryKeyId = 0;

                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (reader[0] != DBNull.Value)
                            {
                                // Convert.ToInt32 throws OverflowException for identity values
                                // above int.MaxValue, for example from a bigint key.
                                lastPrimaryKeyId = Convert.ToInt32(reader[0]);
                            }
                        }
                        // RecordsAffected is read after all result sets are consumed, so it covers
                        // every statement in the batch. It is -1 when the batch contains only
                        // SELECTs.
                        returnValue = reader.RecordsAffected;
                    }
                }
                connection.Close();
            }

            return returnValue;
        }

        #endregion non-queries

        #endregion SqlStatements
        #region Utilitiy methods
        /// <summary>
        /// Returns defaultValue for a missing column or a database NULL. Otherwise it unboxes
        /// directly, so T must match the stored CLR type exactly, for example int for an SQL int
        /// and not long.
        /// </summary>
        protected T GetColumnValue<T>(Dictionary<string, object> row, string key, T defaultValue)
        {
            if (!row.ContainsKey(key))
            {
                return defaultValue;
            }
            object value = row[key];
            if (value == DBNull.Value)
            {
                return defaultValue;
            }
            return (T)value;
        }
        #endregion
        /// <summary>
        /// Maps one result row, keyed by column name, to T.
        /// </summary>
        protected delegate T TransformSqlLineCallback<T>(Dictionary<string, object> row);
    }
}
