/*
 * Checks the editable-expression layer and the query helpers built on it. RoundTrip converts a
 * lambda to an EditableExpression, serializes it with DataContractSerializer and reads it back. It
 * then rebuilds and compiles the lambda and compares the result with the original compiled
 * directly, so each node kind is tested for survival and meaning. Other tests cover node
 * enumeration order and the parameter cache under concurrency. Others cover predicate combination,
 * the activation and status filter, and the single- and double-threaded visitors, including how
 * failures reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Quasaren.Core.Business.Manager.Data.Linq;
using Quasaren.Core.Business.Models;
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Linq.Expressions.MetaLinq.Expressions;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class LinqTests : TestBase
    {
        /// <summary>
        /// Gives the expressions members of each kind: numbers, a string, a list, a nested object,
        /// an instance method, and the status and activation fields the filter reads.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public List<int> Values { get; set; }
            public Item Child { get; set; }
            public int Status { get; set; }
            public DateTime ActiveFrom { get; set; }
            public DateTime ActiveTo { get; set; }

            public string Describe(string prefix)
            {
                return prefix + Name;
            }
        }

        private static Delegate RoundTrip(LambdaExpression lambda)
        {
            EditableExpression editable = EditableExpression.CreateEditableExpression(lambda);
            var serializer = new DataContractSerializer(typeof(EditableExpression));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, editable);
                // Rewound so ReadObject starts at the beginning of what was just written.
                stream.Position = 0;
                var back = (EditableExpression)serializer.ReadObject(stream);
                // The rebuilt node is a LambdaExpression again, so it can be compiled and invoked.
                return ((LambdaExpression)back.ToExpression()).Compile();
            }
        }

        private static TResult RoundTrip<TResult>(Expression<Func<Item, TResult>> lambda, Item item)
        {
            TResult result = ((Func<Item, TResult>)RoundTrip((LambdaExpression)lambda))(item);
            // Checks the rebuilt delegate against the original, then returns the value for the
            // caller's own expected-value check.
            Assert.Equal(lambda.Compile()(item), result);
            return result;
        }

        [Fact]
        public void EveryNodeKindSurvivesSerializationAndComputesTheSame()
        {
            var item = new Item { Id = 7, Name = "box", Child = new Item { Id = 2 }, Values = new List<int> { 4, 5 } };
            ParameterExpression i0 = Expression.Parameter(typeof(Item), "i");
            Expression<Func<int, int>> twice = x => 2 * x;

            // 7 * 2 + 1 = 15 exercises binary nodes over a member read.
            Assert.Equal(15, RoundTrip(i => i.Id * 2 + 1, item));
            Assert.Equal(-7, RoundTrip(i => -i.Id, item));
            Assert.Equal("big", RoundTrip(i => i.Id > 5 ? "big" : "small", item));
            // Nested member access goes through Child.
            Assert.Equal(2, RoundTrip(i => i.Child.Id, item));
            Assert.Equal("BOX", RoundTrip(i => i.Name.ToUpper(), item));
            Assert.Equal("7", RoundTrip(i => Convert.ToString(i.Id), item));
            Assert.Equal("a:box", RoundTrip(i => i.Describe("a:"), item));
            // First is an extension method, so this is a static generic call with the list as its
            // argument.
            Assert.Equal(4, RoundTrip(i => i.Values.First(), item));
            // A constructor call with an argument taken from the parameter: day 7.
            Assert.Equal(new DateTime(2026, 1, 7), RoundTrip(i => new DateTime(2026, 1, i.Id), item));
            // New-array, list-initializer and member-initializer nodes in turn.
            Assert.Equal(new[] { 7, 2 }, RoundTrip(i => new[] { i.Id, i.Child.Id }, item));
            Assert.Equal(new List<int> { 7, 1 }, RoundTrip(i => new List<int> { i.Id, 1 }, item));
            Assert.Equal("box", RoundTrip(i => new Item { Name = i.Name, Id = 3 }.Name, item));
            // C# can't write an invocation of an expression-tree lambda inline, so the Invoke node
            // is built by hand; twice Id 7 gives 14.
            Assert.Equal(14, RoundTrip(Expression.Lambda<Func<Item, int>>(Expression.Invoke(twice, Expression.Property(i0, "Id")), i0), item));
            // A type-test node.
            Assert.True(RoundTrip(i => i.Child is Item, item));
        }

        [Fact]
        public void AStaticMemberIsRebuiltWithoutATarget()
        {
            // DateTime.Today is a static member with no target object and must be rebuilt the same
            // way.
            Assert.True(RoundTrip(i => i.ActiveFrom >= DateTime.Today.AddDays(-7), new Item { ActiveFrom = DateTime.Today }));
            Expression<Func<int>> year = () => System.Math.Abs(DateTime.Today.Year);
            // Visit passes the editable tree through LinqFilterExtension before it is rebuilt, and
            // the static members still evaluate to this year.
            Assert.Equal(DateTime.Today.Year, ((Expression<Func<int>>)LinqFilterExtension.Visit(EditableExpression.CreateEditableExpression(year)).ToExpression()).Compile()());
            // Children come before their parents: Today, then Year, then the Abs call, then the
            // lambda.
            Assert.Equal(new[] { ExpressionType.MemberAccess, ExpressionType.MemberAccess, ExpressionType.Call, ExpressionType.Lambda }, year.Nodes().Select(n => n.NodeType).ToArray());
        }

        [Fact]
        public void TheNodesOfAnInvocationIncludeTheInvokedLambda()
        {
            Expression<Func<int, int>> twice = x => 2 * x;
            ParameterExpression y = Expression.Parameter(typeof(int), "y");
            // The invoked lambda's body appears among the nodes, so Nodes descends into the
            // invoked expression.
            Assert.Contains(twice.Body, Expression.Lambda(Expression.Invoke(twice, y), y).Nodes());
        }

        [Fact]
        public async Task ParametersCreatedOnSeveralThreadsAtOnceAreOnePerName()
        {
            // Four tasks each create 20,000 distinctly named parameters at once, loading the
            // shared per-name cache from several threads.
            await Task.WhenAll(Enumerable.Range(0, 4).Select(t => Task.Run(() =>
            {
                for (int i = 0; i < 20000; i++)
                    EditableParameterExpression.CreateParameter(typeof(int), t + "/" + i);
            })).ToArray());
            // The same type and name give the same instance after the concurrent load.
            Assert.Same(EditableParameterExpression.CreateParameter(typeof(int), "3/19999"), EditableParameterExpression.CreateParameter(typeof(int), "3/19999"));
        }

        /// <summary>
        /// Has ActiveFrom but neither ActiveTo nor Status, for the filter's incomplete-binding
        /// cases.
        /// </summary>
        public class Started
        {
            public int Id { get; set; }
            public DateTime ActiveFrom { get; set; }
        }

        private static Item Row(int id, int status, int fromDay, int toDay)
        {
            return new Item { Id = id, Status = status, ActiveFrom = new DateTime(2026, 1, fromDay), ActiveTo = new DateTime(2026, 1, toDay) };
        }

        [Fact]
        public void PredicatesCombineAndFiltersKeepActiveRowsWhoseStatusPasses()
        {
            Expression<Func<Item, bool>> predicate = LinqFilterExtension.Make<Item>();
            predicate = predicate.And(i => i.Id > 1).And(i => i.Id < 5).Or(i => i.Id == 9);
            // (Id > 1 and Id < 5) or Id == 9 over 0 to 9 keeps 2, 3, 4 and 9.
            Assert.Equal(new[] { 2, 3, 4, 9 }, Enumerable.Range(0, 10).Select(n => new Item { Id = n }).AsQueryable().Where(predicate).Select(i => i.Id));

            var rows = new[] { Row(1, 1, 1, 31), Row(2, 3, 10, 20), Row(3, 1, 16, 31), Row(4, 1, 1, 14), Row(5, 4, 1, 31) }.AsQueryable();
            var filter = new BaseFilterArgs { ActivationValidationDate = new DateTime(2026, 1, 15), Status = StatusType.Publish, StatusOperator = StatusOperator.And };
            // On the 15th, row 3 hasn't started, row 4 ended on the 14th and row 5's status fails
            // Publish, leaving rows 1 and 2.
            Assert.Equal(new[] { 1, 2 }, rows.Filter(filter).Select(i => i.Id));

            filter.ActivationValidationDate = new DateTime(2026, 1, 16);
            // On the 16th row 3 is included, so ActiveFrom is inclusive.
            Assert.Equal(new[] { 1, 2, 3 }, rows.Filter(filter).Select(i => i.Id));
            filter.ActivationValidationDate = new DateTime(2026, 1, 14);
            // On the 14th row 4 is included, so ActiveTo is inclusive, while row 3 is out.
            Assert.Equal(new[] { 1, 2, 4 }, rows.Filter(filter).Select(i => i.Id));

            filter.Status = StatusType.Publish | StatusType.Construction;
            // With And every requested flag must be set, and only row 2's status passes Publish
            // and Construction together.
            Assert.Equal(new[] { 2 }, rows.Filter(new BaseFilterArgs { ActivationValidationDate = new DateTime(2026, 1, 15), Status = filter.Status, StatusOperator = StatusOperator.And }).Select(i => i.Id));
            // With Or one requested flag is enough: rows 1, 2 and 3 pass on the 16th, row 4 has
            // ended and row 5's status fails both.
            Assert.Equal(new[] { 1, 2, 3 }, rows.Filter(new BaseFilterArgs { ActivationValidationDate = new DateTime(2026, 1, 16), Status = filter.Status, StatusOperator = StatusOperator.Or }).Select(i => i.Id));

            // A null filter returns the very same query.
            Assert.Same(rows, rows.Filter(null));

            var started = new[] { new Started { Id = 1, ActiveFrom = new DateTime(2026, 1, 15) }, new Started { Id = 2, ActiveFrom = new DateTime(2026, 1, 16) } }.AsQueryable();
            // Without ActiveTo or Status only the ActiveFrom check applies, so the row starting on
            // the 16th is out.
            Assert.Equal(new[] { 1 }, started.Filter(new BaseFilterArgs { ActivationValidationDate = new DateTime(2026, 1, 15) }).Select(i => i.Id));
            // With the flag set, the missing members make Filter itself throw, before any
            // enumeration.
            Assert.Throws<NotSupportedException>(() => started.Filter(new BaseFilterArgs { ShouldThrowExceptionOnIncompleteMemberBinding = true }));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void VisitorsVisitEveryItemOnce(bool doubleThreaded)
        {
            var rows = Enumerable.Range(1, 50).Select(n => new Item { Id = n }).AsQueryable();
            var seen = new List<int>();
            // The lock is needed because in double-threaded mode the action may run on a worker
            // thread while the list is shared.
            rows.Visit(new BaseVisitorArgs<Item>(i => { lock (seen) seen.Add(i.Id); }) { UseDoubleThreadedMethod = doubleThreaded });
            rows.VisitFilter(new BaseVisitorFilterArgs<Item>(i => { lock (seen) seen.Add(-i.Id); }) { UseDoubleThreadedMethod = doubleThreaded });
            // Sorted before comparing because order isn't checked; each id must appear once
            // positive and once negative.
            Assert.Equal(Enumerable.Range(1, 50).Concat(Enumerable.Range(1, 50).Select(n => -n)).OrderBy(n => n), seen.OrderBy(n => n));
        }

        private static IEnumerable<int> BreaksAfterTwo()
        {
            yield return 1;
            yield return 2;
            // Fails partway through enumeration, after two items have been produced.
            throw new InvalidOperationException("query broke");
        }

        [Fact]
        public void AFailedVisitOrQueryReachesTheCallerAndEndsTheWorker()
        {
            Action<int> failOnTwo = n => { if (n == 2) throw new ArgumentException("visit broke"); };
            // The action's exception reaches the caller with its message, for both visitors.
            Assert.Equal("visit broke", Assert.Throws<ArgumentException>(() => Enumerable.Range(1, 5).AsQueryable().Visit(new BaseVisitorArgs<int>(failOnTwo) { UseDoubleThreadedMethod = true })).Message);
            Assert.Equal("visit broke", Assert.Throws<ArgumentException>(() => Enumerable.Range(1, 5).AsQueryable().VisitFilter(new BaseVisitorFilterArgs<int>(failOnTwo) { UseDoubleThreadedMethod = true })).Message);

            Thread worker = null;
            // The action records the thread it ran on; after the query fails mid-enumeration, Join
            // checks that this thread ends within five seconds.
            Assert.Throws<InvalidOperationException>(() => BreaksAfterTwo().AsQueryable().Visit(new BaseVisitorArgs<int>(n => worker = Thread.CurrentThread) { UseDoubleThreadedMethod = true }));
            Assert.True(worker.Join(5000));
            Assert.Throws<InvalidOperationException>(() => BreaksAfterTwo().AsQueryable().VisitFilter(new BaseVisitorFilterArgs<int>(n => worker = Thread.CurrentThread) { UseDoubleThreadedMethod = true }));
            Assert.True(worker.Join(5000));
        }
    }
}
