// Stand-in for SQL Server under LINQ to SQL: a DbConnection over Mono's SqliteConnection. LINQ to
// SQL always writes SQL Server's dialect; the two constructs it writes that SQLite lacks are
// rewritten before a command runs: SELECT TOP (n) becomes LIMIT n at the end of that SELECT, and
// CONVERT(type, x) becomes (x). A caller's DataContext passes it to its base constructor.
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Quasaren.Stubs
{
    public class SqlServerOnSqliteConnection : DbConnection
    {
        private readonly SqliteConnection _connection;

        public SqlServerOnSqliteConnection(string connectionString)
        {
            _connection = new SqliteConnection(connectionString);
        }

        public override string ConnectionString
        {
            get { return _connection.ConnectionString; }
            set { _connection.ConnectionString = value; }
        }

        public override string Database
        {
            get { return _connection.Database; }
        }

        public override string DataSource
        {
            get { return _connection.DataSource; }
        }

        /// <summary>
        /// Gives SQLite's version string, where SqlConnection gives the SQL Server version.
        /// </summary>
        public override string ServerVersion
        {
            get { return _connection.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _connection.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            _connection.ChangeDatabase(databaseName);
        }

        public override void Close()
        {
            _connection.Close();
        }

        public override void Open()
        {
            _connection.Open();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new Transaction(this, _connection.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new Command(this, _connection.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _connection.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The SQL with TOP (n) and CONVERT(type, x) put in SQLite's terms.
        /// </summary>
        public static string Rewrite(string sql)
        {
            Match top;
            while ((top = Regex.Match(sql, @"\bTOP \((\d+)\) ")).Success)
            {
                int end = EndOfSelect(sql, top.Index);
                // The LIMIT goes in before TOP is removed, so top.Index still points at TOP.
                // SELECT TOP (1) a FROM t gives SELECT a FROM t LIMIT 1. Inside (SELECT TOP (2) a
                // FROM t) it gives (SELECT a FROM t LIMIT 2).
                sql = sql.Substring(0, end) + " LIMIT " + top.Groups[1].Value + sql.Substring(end);
                sql = sql.Remove(top.Index, top.Length);
            }
            int convert;
            while ((convert = sql.IndexOf("CONVERT(")) >= 0)
            {
                int open = convert + "CONVERT".Length;
                int comma = sql.IndexOf(',', open);
                // Skips commas nested in the type's own parentheses. In CONVERT(Decimal(18,2), x)
                // the comma after 18 lies at depth 2, so the next comma is taken and the text
                // becomes (x). The type is dropped, so x keeps SQLite's type where SQL Server
                // would convert it.
                while (Depth(sql, open, comma) != 1)
                    comma = sql.IndexOf(',', comma + 1);
                sql = sql.Substring(0, convert) + "(" + sql.Substring(comma + 1).TrimStart();
            }
            return sql;
        }

        // Where the SELECT holding position ends: the parenthesis closing its subquery, or the end.
        private static int EndOfSelect(string sql, int position)
        {
            int depth = 0;
            for (int i = position; i < sql.Length; i++)
            {
                if (sql[i] == '(') depth++;
                else if (sql[i] == ')' && --depth < 0) return i;
            }
            return sql.Length;
        }

        private static int Depth(string sql, int from, int to)
        {
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                if (sql[i] == '(') depth++;
                else if (sql[i] == ')') depth--;
            }
            return depth;
        }

        private class Transaction : DbTransaction
        {
            private readonly SqlServerOnSqliteConnection _owner;

            public Transaction(SqlServerOnSqliteConnection owner, DbTransaction inner)
            {
                _owner = owner;
                Inner = inner;
            }

            public DbTransaction Inner { get; private set; }

            protected override DbConnection DbConnection
            {
                get { return _owner; }
            }

            public override IsolationLevel IsolationLevel
            {
                get { return Inner.IsolationLevel; }
            }

            public override void Commit()
            {
                Inner.Commit();
            }

            public override void Rollback()
            {
                Inner.Rollback();
            }
        }

        private class Command : DbCommand
        {
            private readonly SqliteCommand _command;
            private DbConnection _connection;
            private Transaction _transaction;

            public Command(DbConnection connection, SqliteCommand command)
            {
                _connection = connection;
                _command = command;
            }

            public override string CommandText { get; set; }

            public override int CommandTimeout
            {
                get { return _command.CommandTimeout; }
                set { _command.CommandTimeout = value; }
            }

            public override CommandType CommandType
            {
                get { return _command.CommandType; }
                set { _command.CommandType = value; }
            }

            public override bool DesignTimeVisible { get; set; }

            public override UpdateRowSource UpdatedRowSource
            {
                get { return _command.UpdatedRowSource; }
                set { _command.UpdatedRowSource = value; }
            }

            protected override DbConnection DbConnection
            {
                get { return _connection; }
                set { _connection = value; }
            }

            protected override DbParameterCollection DbParameterCollection
            {
                get { return _command.Parameters; }
            }

            protected override DbTransaction DbTransaction
            {
                get { return _transaction; }
                set
                {
                    _transaction = (Transaction)value;
                    _command.Transaction = _transaction == null ? null : (SqliteTransaction)_transaction.Inner;
                }
            }

            public override void Cancel()
            {
                _command.Cancel();
            }

            protected override DbParameter CreateDbParameter()
            {
                return _command.CreateParameter();
            }

            private SqliteCommand Prepared()
            {
                _command.CommandText = Rewrite(CommandText);
                return _command;
            }

            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
            {
                return Prepared().ExecuteReader(behavior);
            }

            public override int ExecuteNonQuery()
            {
                return Prepared().ExecuteNonQuery();
            }

            public override object ExecuteScalar()
            {
                return Prepared().ExecuteScalar();
            }

            /// <summary>
            /// Does nothing here; SqlCommand.Prepare prepares the command on the server.
            /// </summary>
            public override void Prepare()
            {
            }
        }
    }
}
