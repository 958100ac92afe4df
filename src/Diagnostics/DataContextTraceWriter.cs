/*
 * Collects the SQL that a LINQ to SQL DataContext writes to its Log and, when the writer is
 * closed, passes the gathered text with the connection string to TraceLogger.LogSql. Create is the
 * only way to get an instance, since both constructors are private.
 */
using System;
using System.Data.Linq;
using System.IO;

namespace Quasaren.Core.Diagnostics
{
    public class DataContextTraceWriter : StringWriter
    {
        private DataContext _dataContext = null;
        private string _connectionString = string.Empty;

        private DataContextTraceWriter()
        { }

        private DataContextTraceWriter(DataContext context)
            : this()
        {
            _dataContext = context;
            _connectionString = _dataContext.Connection.ConnectionString;
        }

        public static DataContextTraceWriter Create(DataContext context)
        {
            // Reuses a writer that is already attached, so repeated calls on one context share a
            // single buffer instead of replacing it.
            if (context.Log is DataContextTraceWriter)
            {
                return context.Log as DataContextTraceWriter;
            }
            else
            {
                DataContextTraceWriter dataContextTraceWriter = new DataContextTraceWriter(context);
                context.Log = dataContextTraceWriter;
                return dataContextTraceWriter;
            }
        }

        public override void Close()
        {
            LogInTraceLogger();
            base.Close();
        }

        private void LogInTraceLogger()
        {
            string sqlToLog = ToString();
            try
            {
                if (_dataContext.Log != null)
                {
                    _dataContext.Log.Write(sqlToLog);
                }
                // Reread in case the connection string changed; once the context is disposed, the
                // catch below keeps the value taken at construction.
                _connectionString = _dataContext.Connection.ConnectionString;
            }
            catch (ObjectDisposedException)
            {
            }
            TraceLogger.LogSql(_connectionString, sqlToLog);
        }
    }
}
