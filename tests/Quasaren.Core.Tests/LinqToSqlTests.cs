/*
 * Tests the LINQ to SQL helpers against throwaway SQLite files opened through
 * SqlServerOnSqliteConnection. Each test calls NewDatabase, which creates the Product table with a
 * two-column key (Id, CultureID), inserts the given rows and returns the connection string.
 * ShopContext instances are then opened on that string. The tests cover the culture filter, its
 * rewriting by ArrangeExpression when it is captured inside a query, the manager's choice of
 * database along with its SQL trace records, and how ExecuteDelegateMethod commits or rolls back
 * the transactions it begins.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.IO;
using System.Linq;
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Manager.Data.Linq;
using Quasaren.Core.Business.Models;
using Quasaren.Core.Business.Models.Args;
using Quasaren.Stubs;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class LinqToSqlTests : TestBase
    {
        /// <summary>
        /// Id and CultureID together form the key, so one Id can have a row for each culture,
        /// including the invariant one.
        /// </summary>
        [Table(Name = "Product")]
        public class Product
        {
            [Column(IsPrimaryKey = true)]
            public int Id { get; set; }

            [Column(IsPrimaryKey = true)]
            public string CultureID { get; set; }

            [Column]
            public string Name { get; set; }

            [Column]
            public int Status { get; set; }

            [Column]
            public DateTime ActiveFrom { get; set; }

            [Column]
            public DateTime ActiveTo { get; set; }
        }

        public class ShopContext : DataContext
        {
            /// <summary>
            /// The parameterless form passes an empty connection string.
            /// </summary>
            public ShopContext() : base(new SqlServerOnSqliteConnection(string.Empty)) { }

            public ShopContext(string connectionString) : base(new SqlServerOnSqliteConnection(connectionString)) { }

            public Table<Product> Products
            {
                get { return GetTable<Product>(); }
            }
        }

        private static string NewDatabase(params Product[] rows)
        {
            return NewDatabase("TEXT", rows);
        }

        /// <summary>
        /// cultureType goes into the CultureID column declaration as written, so a caller can add a
        /// collation such as RTRIM. Each call names a new file in the temp folder from a fresh
        /// GUID, so no two tests share a database.
        /// </summary>
        private static string NewDatabase(string cultureType, params Product[] rows)
        {
            string connectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), "qc-" + Guid.NewGuid().ToString("N") + ".db");
            using (var db = new ShopContext(connectionString))
            {
                db.ExecuteCommand("CREATE TABLE Product (Id INTEGER, CultureID " + cultureType + ", Name TEXT, Status INTEGER, ActiveFrom DATETIME, ActiveTo DATETIME, PRIMARY KEY (Id, CultureID))");
                db.Products.InsertAllOnSubmit(rows);
                // With no rows, as in NewDatabase(), the table is simply created empty.
                db.SubmitChanges();
            }
            return connectionString;
        }

        private static Product Row(int id, string culture, string name, int status = 1)
        {
            // The active window runs from a day before to a day after the moment the row is built,
            // so the current time falls inside it while the test runs.
            return new Product { Id = id, CultureID = culture, Name = name, Status = status, ActiveFrom = DateTime.Now.AddDays(-1), ActiveTo = DateTime.Now.AddDays(1) };
        }

        /// <summary>
        /// Id 1 has an invariant and a French row, Id 2 only an invariant row, and Id 3 only a
        /// German one.
        /// </summary>
        private static readonly Product[] Catalogue =
        {
            Row(1, "", "chair"), Row(1, "fr-FR", "chaise"), Row(2, "", "table"), Row(3, "de-DE", "Lampe"),
        };

        [Fact]
        public void TheCultureFilterKeepsPerKeyTheRowInTheCultureOrTheInvariantOne()
        {
            using (var db = new ShopContext(NewDatabase(Catalogue)))
            {
                string[] more;
                // The test expects "Id" back and nothing in more, although CultureID is marked as
                // a key column too.
                Assert.Equal("Id", LinqFilterExtension.GetTablePrimaryKey(db.Products, out more));
                Assert.Empty(more);

                var french = new BaseFilterArgs(new CultureInfo("fr-FR"));
                // Traced for fr-FR: Id 1 keeps "chaise" over "chair", Id 2 falls back to the
                // invariant "table", and Id 3, which has only de-DE, is dropped.
                Assert.Equal(new[] { "chaise", "table" }, db.Products.FilterCulture(french).OrderBy(p => p.Id).Select(p => p.Name).ToArray());
                // The filter is expected to leave the args' Status at UseDefaultCulture for this
                // French request.
                Assert.Equal(StatusType.UseDefaultCulture, french.Status);
            }

            // SQL Server's NCHAR(5) keeps the invariant culture as five blanks, equal to "" when
            // trailing blanks are ignored.
            using (var db = new ShopContext(NewDatabase("TEXT COLLATE RTRIM", Row(1, "     ", "chair"), Row(1, "fr-FR", "chaise"), Row(2, "     ", "table"))))
            {
                var french = new BaseFilterArgs(new CultureInfo("fr-FR"));
                Assert.Equal(new[] { "chaise", "table" }, db.Products.FilterCulture(french).OrderBy(p => p.Id).Select(p => p.Name).ToArray());
            }
        }

        [Fact]
        public void AFilterCultureCapturedInAQueryIsReplacedAndRun()
        {
            // Visit finds the table and the filter as fields of the query's closure, so both are
            // declared in one scope.
            var db = new ShopContext(NewDatabase(Catalogue));
            var filter = new BaseFilterArgs(new CultureInfo("fr-FR"));
            // The FilterCulture call is nested inside the outer Where, so it is only part of an
            // expression tree. ArrangeExpression must replace it before the query can run.
            IQueryable<Product> query = db.Products.Where(p => db.Products.FilterCulture(filter).Any(x => x.Id == p.Id && x.CultureID == p.CultureID));
            Assert.Equal(new[] { "chaise", "table" }, query.ArrangeExpression().OrderBy(p => p.Id).Select(p => p.Name));
            // Disposed only here because the query is lazy and is enumerated inside the
            // Assert.Equal above.
            db.Dispose();
        }

        /// <summary>
        /// When ConnectionStringOverride is left null, the manager runs on its own
        /// ConnectionString.
        /// </summary>
        public class CountArgs : IConnectionStringOverrideArgs
        {
            public string ConnectionStringOverride { get; set; }
        }

        public class ProductManager : BaseLinqManager
        {
            public string Database { get; set; }

            public override string ConnectionString
            {
                get { return Database; }
            }

            public int Count(CountArgs args)
            {
                // No context is supplied, so the manager opens one itself, on the override when
                // one is set.
                return ExecuteDelegateMethod<int, CountArgs, ShopContext>((a, db) => db.Products.Count(), args, null);
            }

            public void Add(Product product, ShopContext db, bool fail)
            {
                // The call passes the caller's context and true, and the tests expect each such
                // call to run in a transaction of its own. fail throws after SubmitChanges, when
                // the row is already written inside that transaction, so only a rollback removes
                // it.
                ExecuteDelegateMethod<bool, Product, ShopContext>((p, context) =>
                {
                    context.Products.InsertOnSubmit(p);
                    context.SubmitChanges();
                    if (fail) throw new InvalidOperationException("after the insert");
                    return true;
                }, product, db, true);
            }
        }

        [Fact]
        public void TheManagerRunsOnItsOwnOrTheOverriddenDatabaseAndTracesTheSql()
        {
            TraceLog.Clear();
            var manager = new ProductManager { Database = NewDatabase(Catalogue) };
            // Catalogue holds four rows; the override database below holds one.
            Assert.Equal(4, manager.Count(new CountArgs()));
            Assert.Equal(1, manager.Count(new CountArgs { ConnectionStringOverride = NewDatabase(Row(9, "", "desk")) }));

            // WaitFor(2) polls until at least two trace records are written or 15 seconds pass.
            // Exactly two SQL records are expected, one per Count call.
            var sql = TraceLog.WaitFor(2).OfType<FlatTraceSqlEntity>().ToList();
            Assert.Equal(2, sql.Count);
            Assert.Contains("COUNT", sql[0].Sql);
            Assert.Contains("Data Source=", sql[0].ConnectionString);
        }

        [Fact]
        public void ATransactionItBeganIsCommittedAndAFailureRollsItBack()
        {
            string database = NewDatabase();
            var manager = new ProductManager { Database = database };
            using (var db = new ShopContext(database))
            {
                // Each Add gets a fresh context on the same file, so the next call starts with no
                // tracked changes.
                manager.Add(Row(1, "", "kept"), db, false);
            }
            using (var db = new ShopContext(database))
            {
                Assert.Throws<InvalidOperationException>(() => manager.Add(Row(2, "", "lost"), db, true));
            }
            using (var db = new ShopContext(database))
            {
                // "lost" was inserted and then rolled back, so only "kept" remains.
                Assert.Equal(new[] { "kept" }, db.Products.Select(p => p.Name).ToArray());
            }
        }

        [Fact]
        public void TransactionalCallsOnOneSuppliedContextEachBeginTheirOwn()
        {
            string database = NewDatabase();
            var manager = new ProductManager { Database = database };
            using (var db = new ShopContext(database))
            {
                manager.Add(Row(1, "", "first"), db, false);
                Assert.Throws<InvalidOperationException>(() => manager.Add(Row(2, "", "lost"), db, true));
                manager.Add(Row(3, "", "third"), db, false);
                // After all three calls the context holds no open transaction: each call ended the
                // one it began.
                Assert.Null(db.Transaction);
            }
            using (var db = new ShopContext(database))
            {
                // The failed second call is rolled back without undoing the committed first and
                // third rows.
                Assert.Equal(new[] { "first", "third" }, db.Products.OrderBy(p => p.Id).Select(p => p.Name).ToArray());
            }
        }
    }
}
