/*
 * Exercises the culture manager, globalized entities and several small helpers. The first culture
 * test runs against the configured singleton and the real thread cultures, so it saves the thread
 * cultures and HttpContext and restores them in finally blocks. The other culture tests build
 * their own DefaultCultureManager so events and settings stay local. The entity, flag, comparer
 * and configuration tests check hand-traced expected values. The configuration assertions rely on
 * the test host's application settings and sections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Business.Extensions.Globalization;
using Quasaren.Core.Business.Models;
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Business.Models.Entities;
using Quasaren.Core.Business.Models.Objects;
using Quasaren.Core.Business.Services;
using Quasaren.Core.Collections;
using Quasaren.Core.Configuration;
using Quasaren.Core.Data.SQL;
using Quasaren.Core.Helper;
using Quasaren.Core.Math;
using Quasaren.Core.Resources;
using Quasaren.Core.Runtime.Serialization;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class CultureAndEntityTests : TestBase
    {
        /// <summary>
        /// Fakes a hosted request whose only custom header is Accept-Language, so the manager can
        /// read client cultures without a web server.
        /// </summary>
        private class AcceptLanguageRequest : SimpleWorkerRequest
        {
            public AcceptLanguageRequest() : base("/", "/", "shop", "", new StringWriter()) { }

            public override string GetKnownRequestHeader(int index)
            {
                // The q weight on de must be dropped by the manager: the test expects the plain
                // names fr-CA and de, in header order.
                return index == HeaderAcceptLanguage ? "fr-CA,de;q=0.8" : base.GetKnownRequestHeader(index);
            }
        }

        [Fact]
        public void TheConfiguredCultureManagerReadsAndSetsTheRequestsCultures()
        {
            ICultureManager manager = CultureManager.Instance;
            Assert.IsType<DefaultCultureManager>(manager);
            Assert.Equal(new[] { "fr-FR", "en-US", "de" }, manager.SupportedCultures);
            Assert.Equal("en-US", manager.DefaultCulture);

            // Both thread cultures are saved because SetRequestsCultures changes them on the test
            // thread, and later tests on that thread would otherwise run under French and German.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            var changes = new List<string>();
            // Records each change as old>new, so the assertion below also shows which values each
            // event reported.
            CultureSelectionChangedEventHandler handler = (s, e) => changes.Add(e.OldSelectedLanguage + ">" + e.NewSelectedLanguage);
            manager.CurrentCultureChanged += handler;
            manager.CurrentUICultureChanged += handler;
            try
            {
                manager.SetRequestsCultures(new CultureInfo("fr-FR"), new CultureInfo("de"));
                manager.CurrentCultureName = "fr-FR";
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal("de", manager.CurrentUICultureName);
                // Exactly two entries: one per culture set by SetRequestsCultures, and none for
                // assigning fr-FR again through CurrentCultureName.
                Assert.Equal(new[] { culture.Name + ">fr-FR", uiCulture.Name + ">de" }, changes);
                // Looked up while the UI culture is de, yet the expected text is the English one.
                Assert.Equal("{0} cannot be null.", EnumHelper.LocalizeEnumValue(Key.CannotBeNull, ValidationMessages.ResourceManager));
            }
            finally
            {
                manager.CurrentCultureChanged -= handler;
                manager.CurrentUICultureChanged -= handler;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }

            // An HttpContext built outside a hosting server needs the app's virtual path in this
            // app-domain slot.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new AcceptLanguageRequest());
            try
            {
                string[] client = manager.GetClientSupportedCultures();
                Assert.Equal(new[] { "fr-CA", "de" }, client);
                // Site cultures de and fr with client culture de give an exact match, so de wins
                // over the en-US default.
                Assert.Equal("de", manager.FindBestCultureMatch(new[] { "de", "fr" }, "en-US", client.Skip(1).ToArray()));
            }
            finally
            {
                // HttpContext.Current is ambient, so it is cleared for the tests that follow.
                HttpContext.Current = null;
            }
        }

        private enum Key { CannotBeNull }

        [Fact]
        public void TheBestMatchIsExactThenTheNeutralParentThenTheServersFirst()
        {
            ICultureManager manager = new DefaultCultureManager();
            string[] supported = { "en-US", "fr" };
            // EN-us matches en-US despite the case, and the first client culture with a match
            // wins, so fr is never reached.
            Assert.Equal("en-US", manager.FindBestCultureMatch(supported, "de", new[] { "EN-us", "fr" }));
            // fr-CA has no exact match, so its neutral parent fr is taken.
            Assert.Equal("fr", manager.FindBestCultureMatch(supported, "de", new[] { "fr-CA" }));
            // With no match at all, the result is the site's first supported culture, en-US, not
            // the passed default de.
            Assert.Equal("en-US", manager.FindBestCultureMatch(supported, "de", new[] { "it-IT" }));
            // The default de comes back only when the site supports nothing.
            Assert.Equal("de", manager.FindBestCultureMatch(new string[0], "de", new[] { "fr" }));
            Assert.True(manager.IsCultureSupported("FR", supported));
            // Support checks ignore case but, unlike matching, give no credit to the neutral
            // parent.
            Assert.False(manager.IsCultureSupported("fr-CA", supported));
        }

        [Fact]
        public void ChangeEventsFireOnAChangeOnly()
        {
            ICultureManager manager = new DefaultCultureManager();
            var events = new List<string>();
            manager.DefaultCultureChanged += c => events.Add("default " + c);
            manager.SiteSupportedCultureChanged += c => events.Add("supported " + string.Join(",", c));
            manager.CurrentCultureChanged += (s, e) => events.Add("culture");
            // A new manager already has en-US as its default, so this assignment raises no event
            // and only the fr-FR one does.
            manager.DefaultCulture = "en-US";
            manager.DefaultCulture = "fr-FR";
            // This is the list a new manager already holds, so no event fires; the single-culture
            // list then fires one.
            manager.SupportedCultures = new[] { "fr-FR", "en-US", "de" };
            manager.SupportedCultures = new[] { "fr-FR" };
            // Assigning the thread's current culture is no change, so CurrentCultureChanged stays
            // silent.
            manager.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            Assert.Equal(new[] { "default fr-FR", "supported fr-FR" }, events);
        }

        /// <summary>
        /// Adds a plain value property and a get-only list so the copy helpers are checked on both
        /// kinds of member.
        /// </summary>
        public class Product : BaseGlobalizedEntity
        {
            public int Stock { get; set; }
            public List<string> Tags { get; } = new List<string>();
        }

        [Fact]
        public void GlobalizedEntitiesCopyCompareAndActivate()
        {
            var from = new DateTime(2026, 1, 1);
            var to = new DateTime(2026, 12, 31);
            var product = new Product { Name = "Chair", Description = "Wood", CultureID = "fr-FR", ActiveFrom = from, ActiveTo = to, Stock = 4 };
            product.Tags.Add("seat");

            // The copy starts with the same activation dates, so the equality below doesn't depend
            // on CopyFrom copying them.
            var copy = new Product { ActiveFrom = from, ActiveTo = to };
            copy.CopyFrom(product);
            Assert.Equal("fr-FR", copy.Culture.Name);
            Assert.True(copy.Equals(product));
            // A one-day shift in ActiveTo alone breaks equality, so activation dates take part in
            // Equals.
            copy.ActiveTo = to.AddDays(1);
            Assert.False(copy.Equals(product));

            // Both ends of the activation range count as active, but one tick past ActiveTo does
            // not.
            Assert.True(ActivationHelper.IsActive(product, from));
            Assert.True(ActivationHelper.IsActive(product, to));
            Assert.False(ActivationHelper.IsActive(product, to.AddTicks(1)));

            var clone = new Product();
            clone.Tags.Add("old");
            // Tags has no setter, and the expected result shows the source's items appended to the
            // target's existing list: old, then seat.
            EntityHelper.CopyEntityPropertiesToAnotherEntity(product, clone);
            Assert.Equal(4, clone.Stock);
            Assert.Equal("Chair", clone.Name);
            Assert.Equal(new[] { "old", "seat" }, clone.Tags);

            // Both wrappers keep the entity reference itself, as the Same checks show.
            var status = new EntityStatus<Product>(product) { IsExist = true };
            Assert.Same(product, status.Entity);
            Assert.Same(product, new GetEntityStatusArgs<Product>(product, CultureInfo.InvariantCulture).Entity);
        }

        [Fact]
        public void ASerializedDictionaryRoundTripsThroughXml()
        {
            var entity = new BaseSerializedDictionnaryEntity<string, int>(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } });
            string xml = SerializationHelper.XmlSerializeToString(entity);
            var back = SerializationHelper.XmlDeserializeFromString<BaseSerializedDictionnaryEntity<string, int>>(xml);
            // Both sides are sorted by key so the check doesn't depend on dictionary enumeration
            // order.
            Assert.Equal(entity.OrderBy(p => p.Key), back.OrderBy(p => p.Key));
            // An empty dictionary must also serialize and read back as empty.
            Assert.Empty(SerializationHelper.XmlDeserializeFromString<BaseSerializedDictionnaryEntity<string, int>>(
                SerializationHelper.XmlSerializeToString(new BaseSerializedDictionnaryEntity<string, int>())));
        }

        [Fact]
        public void FlagsAndStatusModesExcludeEachOther()
        {
            StatusType status = StatusType.Publish | StatusType.Invisible;
            Assert.True(BitWiseHelper<StatusType>.CheckFlag(status, StatusType.Invisible));
            // CheckFlag needs every bit of the mask, and Construction is unset, so the combined
            // mask fails.
            Assert.False(BitWiseHelper<StatusType>.CheckFlag(status, StatusType.Invisible | StatusType.Construction));
            Assert.Equal(StatusType.Invisible, BitWiseHelper<StatusType>.RemoveFlag(status, StatusType.Publish));
            Assert.Equal(status | StatusType.UseDefaultCulture, BitWiseHelper<StatusType>.SetFlag(status, StatusType.UseDefaultCulture));

            // Changing the revision mode swaps Publish for Construction and leaves Invisible.
            Assert.Equal(StatusType.Construction | StatusType.Invisible, StatusTypeHelper.ChangeRevisionMode(status, StatusType.Construction));
            // Changing the culture mode drops Invisible while setting UseDefaultCulture, and None
            // only clears it, leaving Publish.
            Assert.Equal(StatusType.Publish | StatusType.UseDefaultCulture, StatusTypeHelper.ChangeCultureMode(status, StatusType.UseDefaultCulture));
            Assert.Equal(StatusType.Publish, StatusTypeHelper.ChangeCultureMode(status, StatusType.None));
            // Parsing ignores case.
            Assert.Equal(StatusType.Construction, EnumHelper.Parse<StatusType>("construction"));
        }

        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        [Fact]
        public void ObjectsSortByValueOrByPropertiesFallingThroughTies()
        {
            var numbers = new List<object> { 3, 1, 2 };
            numbers.Sort(new ObjectComparer(CompareDirection.Descending, CultureInfo.InvariantCulture));
            Assert.Equal(new object[] { 3, 2, 1 }, numbers);

            var people = new List<object> { new Person { Name = "b", Age = 2 }, new Person { Name = "a", Age = 9 }, new Person { Name = "a", Age = 1 } };
            // Property names match ignoring case, spaces are trimmed and the blank entry is
            // skipped. Ties on Name fall through to Age, so a/1, a/9, b/2 gives ages 1, 9, 2.
            people.Sort(new ObjectPropertyComparer("name, ,Age", CompareDirection.Ascending, CultureInfo.InvariantCulture));
            Assert.Equal(new[] { 1, 9, 2 }, people.Cast<Person>().Select(p => p.Age));
        }

        [Fact]
        public void SmallHelpersParseCompareAndReadTheConfiguration()
        {
            // The operator text is trimmed, and <> means not equal on strings. An unknown operator
            // such as ~ gives false.
            Assert.True(Computation.DynamicComparaison(5, 3, " >= "));
            Assert.True(Computation.DynamicComparaison("a", "b", "<>"));
            Assert.False(Computation.DynamicComparaison(5, 3, "~"));
            // Unparsable text gives the default, and parsable text gives its value.
            Assert.Equal(7L, ParseHelper.ParseWithDefault("x", 7L));
            Assert.True(ParseHelper.ParseWithDefault("True", false));

            // A missing key returns the given fallback.
            Assert.Equal("Corner", ConfigurationHelper.GetApplicationSetting("Shop"));
            Assert.Equal("none", ConfigurationHelper.GetApplicationSetting("Missing", "none"));
            Assert.True(ConfiguratorControler.ShouldLog);
            Assert.Equal(new Guid("6f1d0c3e-2b4a-4f5e-9a8b-7c6d5e4f3a2b"), ConfigurationHelper.GetSection<SiteGuidSetting>("siteGuid", true).SiteGuid);
            Assert.Equal("c2VjcmV0", ConfigurationHelper.GetSection<EncodedConnectionStringSetting>("encodedConnection", true).CryptedConnectionString);
            // With the flag false, an absent section yields null.
            Assert.Null(ConfigurationHelper.GetSection<SiteGuidSetting>("absent", false));

            Assert.Contains("Initial Catalog=shop", ConnectionStringHelper.BuildSQLConnectionString("db", "shop", "u", "p", 30));
            Assert.Equal("Data Source=db;Initial Catalog=shop;User ID=u;Password=p;Persist Security Info=true;", SqlHelper.GetConnectionString("db", "shop", "u", "p"));
            // A semicolon inside the password stays part of the password when the string is parsed
            // back, rather than adding a pool setting.
            Assert.Equal("p;Max Pool Size=1", new System.Data.SqlClient.SqlConnectionStringBuilder(SqlHelper.GetConnectionString("db", "shop", "u", "p;Max Pool Size=1")).Password);
            // Widening Int16 to Double is allowed; narrowing Int64 to Int32 is not.
            Assert.True(DataHelper.CanConvertType(DbType.Int16, DbType.Double));
            Assert.False(DataHelper.CanConvertType(DbType.Int64, DbType.Int32));
            // A Guid without its four hyphens is 32 hex digits.
            Assert.Equal(32, GuidHelper.RemoveIllegalCharacter(Guid.NewGuid()).Length);
            // The upper bound is exclusive, so only 3 or 4 can come back.
            int n = RandomHelper.Next(3, 5);
            Assert.InRange(n, 3, 4);
        }
    }
}
