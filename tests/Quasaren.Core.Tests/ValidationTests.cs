/*
 * Tests exercise validation in three forms: fluent AssertionChain rules from
 * Asserts<T>.CreateRule, attribute rules read by ValidationAttributeHelper, and DebugHelper guards
 * that throw. A chain runs its checks in the order they were added and puts one error per failed
 * check into a ValidationStatus. The tests fix that order, the property name given, and messages
 * built from DisplayName or the property name. Asserts<T>.Validate combines a type's own
 * IValidation<T>.Validate with its attribute rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Quasaren.Core.Business.Validation;
using Quasaren.Core.Business.Validation.Asserter;
using Quasaren.Core.Business.Validation.Attribute;
using Quasaren.Core.Business.Validation.Validater;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Resources;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class ValidationTests : TestBase
    {
        /// <summary>
        /// The values 7 and 9 are cast into this enum elsewhere to give values that aren't defined.
        /// </summary>
        public enum Kind { Small = 1, Large = 2 }

        public class Line
        {
            public string Sku { get; set; }
        }

        public class Order : IValidation<Order>
        {
            [DisplayName("Order name")]
            public string Name { get; set; }
            public int Quantity { get; set; }
            public string Mail { get; set; }
            public string Code { get; set; }
            public Kind Kind { get; set; }
            public long Total { get; set; }
            public Guid Id { get; set; }
            public Line Main { get; set; }
            public List<Line> Lines { get; set; }

            /// <summary>
            /// {0} is filled with the property name, which gives "Priority out of range".
            /// </summary>
            [ValidationIsInRange(Min = 1, Max = 5, Message = "{0} out of range")]
            public int Priority { get; set; }

            /// <summary>
            /// The object's own rule caps Code at 3 characters; one length argument is taken as the
            /// maximum.
            /// </summary>
            public ValidationStatus Validate(Order t)
            {
                return Asserts<Order>.CreateRule().StringLength(x => x.Code, 3).Validate(t);
            }
        }

        /// <summary>
        /// Passes every check in FullRule. For example, Quantity 3 is in 1 to 10 and divisible by
        /// 3, and Code "AB" is 2 to 5 uppercase letters.
        /// </summary>
        private static Order GoodOrder()
        {
            return new Order
            {
                Name = "n", Quantity = 3, Mail = "a.b@example.org", Code = "AB", Kind = Kind.Small, Total = 5,
                Id = Guid.NewGuid(), Main = new Line { Sku = "s" }, Lines = new List<Line> { new Line { Sku = "x" } }, Priority = 2
            };
        }

        /// <summary>
        /// Assertion.NotNull on the chain rejects a null order. SubRule applies lineRule to Main,
        /// and ForEachRule requires a non-null list and non-null items and applies lineRule to each
        /// item.
        /// </summary>
        private static AssertionChain<Order> FullRule()
        {
            var lineRule = Asserts<Line>.CreateRule().NotNullNorEmpty(l => l.Sku);
            return Asserts<Order>.CreateRule(Assertion.NotNull)
                .NotNullNorEmpty(x => x.Name)
                .IsInRange(x => x.Quantity, 1, 10)
                .IsValidEmail(x => x.Mail)
                .StringLength(x => x.Code, 2, 5)
                .MatchesRegex(x => x.Code, "^[A-Z]+$")
                .EnumIsDefined(x => x.Kind)
                .Predicate(x => x.Quantity, q => q % 3 == 0)
                .Equals(x => x.Kind, Kind.Small)
                .NoneZeroPositive(x => x.Total)
                .NotNullNorEmpty(x => x.Id)
                .SubRule(Assertion.NotNull, x => x.Main, lineRule)
                .ForEachRule(Assertion.NotNull, Assertion.NotNull, x => x.Lines, lineRule)
                .ValidateObject(x => x.Main);
        }

        [Fact]
        public void AFluentRuleReportsOneErrorPerFailedRule()
        {
            Assert.True(FullRule().Validate(GoodOrder()).Success);

            var bad = new Order
            {
                Name = "", Quantity = 11, Mail = "nope", Code = "abcdef", Kind = (Kind)7, Total = -1,
                Main = new Line(), Lines = new List<Line> { new Line { Sku = "x" }, null }
            };
            ValidationStatus status = FullRule().Validate(bad);

            // Twelve errors in rule order. Quantity 11 fails both the range and the divisible-by-3
            // predicate, Code "abcdef" fails both length and regex, and Kind 7 fails both the
            // defined check and Equals. Id is Guid.Empty, Main has a null Sku, and the second list
            // item is null. ValidateObject on Main adds nothing.
            Assert.Equal(new[] { "Name", "Quantity", "Mail", "Code", "Code", "Kind", "Quantity", "Kind", "Total", "Id", "Sku", "Lines" },
                status.Errors.Select(e => e.PropertyName));
            // The empty Name still gets the "cannot be null" text, and the message uses the
            // DisplayName.
            Assert.Equal("Order name cannot be null.", status.Errors[0].Message);
            Assert.Equal("Quantity is more than the maximum 10.", status.Errors[1].Message);
            Assert.Equal("Code can not have more than 5 characters.", status.Errors[3].Message);
        }

        [Fact]
        public void AssertsValidateRunsTheObjectsOwnRulesAndItsAttributes()
        {
            Order order = GoodOrder();
            Assert.True(Asserts<Order>.Validate(order).Success);

            // "ABCD" breaks the object's own 3-character cap and 9 breaks the attribute's 1 to 5
            // range. The own-rule error comes first.
            order.Code = "ABCD";
            order.Priority = 9;
            ValidationStatus status = Asserts<Order>.Validate(order);
            Assert.Equal(new[] { "Code", "Priority" }, status.Errors.Select(e => e.PropertyName));
            Assert.Equal("Priority out of range", status.Errors[1].Message);
            // A null object gives a single error rather than an exception.
            Assert.Single(Asserts<Order>.Validate(null).Errors);
        }

        public class Customer
        {
            [ValidationNotNullNorEmpty]
            [DisplayName("Customer name")]
            public string Name { get; set; }

            [ValidationIsInRange(Min = 18, Max = 99)]
            public int Age { get; set; }

            [ValidationDoubleIsInRange(Min = 0.5, Max = 1.5)]
            public double Ratio { get; set; }

            [ValidationNoneZeroPositive]
            public long Count { get; set; }

            [ValidationIsValidEmail(Message = "bad mail")]
            public string Mail { get; set; }

            [ValidationMatchesRegex(Regex = "^[0-9]{5}$")]
            public string Zip { get; set; }

            [ValidationEquals(Value = true)]
            public bool Accepted { get; set; }

            [ValidationEnumIsDefined]
            public Kind Kind { get; set; }

            [ValidationValidateObject]
            public Address Address { get; set; }

            [ValidationValidateForEach(ListAssertion = Assertion.NotNull, ItemAssertion = Assertion.NotNull, ItemValidater = typeof(Address))]
            public List<Address> Others { get; set; }

            /// <summary>
            /// The message comes from the resource class under the given key, and the rule runs
            /// only when the "admin" group is asked for.
            /// </summary>
            [ValidationNotNullNorEmpty(typeof(ValidationMessages), "SubRulesCannotBeNull", ValidationGroups = new[] { "admin" })]
            public string Owner { get; set; }
        }

        /// <summary>
        /// City is checked twice: the attribute requires a value, and the own rule caps it at 10
        /// characters.
        /// </summary>
        public class Address : IValidation<Address>
        {
            [ValidationNotNullNorEmpty]
            public string City { get; set; }

            public ValidationStatus Validate(Address t)
            {
                return Asserts<Address>.CreateRule().StringLength(a => a.City, 10).Validate(t);
            }
        }

        [Fact]
        public void AttributeRulesValidateEveryDecoratedProperty()
        {
            var good = new Customer
            {
                Name = "n", Age = 18, Ratio = 1.5, Count = 1, Mail = "ab@example.org", Zip = "12345", Accepted = true,
                Kind = Kind.Large, Address = new Address { City = "Paris" }, Others = new List<Address> { new Address { City = "Lyon" } }
            };
            // Age 18 and Ratio 1.5 sit exactly on their bounds, so both bounds are inclusive.
            Assert.True(ValidationAttributeHelper.Validate(good).Success);

            var bad = new Customer
            {
                Name = null, Age = 100, Ratio = 2, Count = -3, Mail = "x", Zip = "1", Accepted = false,
                Kind = (Kind)9, Address = new Address(), Others = new List<Address> { null }
            };
            ValidationStatus status = ValidationAttributeHelper.Validate(bad);
            // One error per decorated property, in declaration order. City comes from validating
            // the nested Address, and Others from its null item. Owner isn't checked because of
            // its group.
            Assert.Equal(new[] { "Name", "Age", "Ratio", "Count", "Mail", "Zip", "Accepted", "Kind", "City", "Others" },
                status.Errors.Select(e => e.PropertyName));
            Assert.Equal("Customer name cannot be null.", status.Errors[0].Message);
            Assert.Equal("bad mail", status.Errors[4].Message);

            // ValidateSingle checks only the named property, so the one Age message is the whole
            // text.
            ValidationStatus single = ValidationAttributeHelper.ValidateSingle(bad, "Age");
            Assert.Equal("Age is more than the maximum 99.", single.ErrorMessages);
        }

        [Fact]
        public void NoneZeroPositiveRefusesZeroInBothForms()
        {
            var rule = Asserts<Order>.CreateRule().NoneZeroPositive(x => x.Total);
            Assert.Equal("Total is less than the minimum 1.", rule.Validate(new Order { Total = 0 }).ErrorMessages);
            Assert.True(rule.Validate(new Order { Total = 1 }).Success);
            Assert.Equal("Count is less than the minimum 1.", ValidationAttributeHelper.ValidateSingle(new Customer { Count = 0 }, "Count").ErrorMessages);
        }

        public class Carton
        {
            /// <summary>
            /// The attribute also handles an int property, not only long.
            /// </summary>
            [ValidationNoneZeroPositive]
            public int Quantity { get; set; }
        }

        [Fact]
        public void NoneZeroPositiveConvertsAnIntProperty()
        {
            Assert.Equal("Quantity is less than the minimum 1.", ValidationAttributeHelper.ValidateSingle(new Carton { Quantity = 0 }, "Quantity").ErrorMessages);
            Assert.True(ValidationAttributeHelper.ValidateSingle(new Carton { Quantity = 3 }, "Quantity").Success);
        }

        public class Basket
        {
            [ValidationValidateForEach(ItemAssertion = Assertion.NotNull, ItemValidater = typeof(Address))]
            public List<Address> Items { get; set; }
        }

        [Fact]
        public void TheForEachAttributeTreatsANullListAsTheFluentRuleDoes()
        {
            Assert.Equal("Others cannot be a null enumeration.", ValidationAttributeHelper.ValidateSingle(new Customer(), "Others").ErrorMessages);
            Assert.True(ValidationAttributeHelper.Validate(new Basket()).Success);
        }

        [Fact]
        public void AnAttributeWithGroupsRunsOnlyForItsGroupAndTakesItsMessageFromTheResourceClass()
        {
            var customer = new Customer { Name = "n", Age = 20, Ratio = 1, Count = 1, Mail = "ab@example.org", Zip = "12345", Accepted = true, Kind = Kind.Small, Others = new List<Address>() };
            // This passes with Owner and Address both null, since the Owner rule is outside the
            // default run.
            Assert.True(ValidationAttributeHelper.Validate(customer).Success);

            ValidationStatus admin = ValidationAttributeHelper.Validate(customer, "admin");
            // Asking for "admin" adds the Owner check, and its one error carries the resource
            // string.
            Assert.Equal(ValidationMessages.SubRulesCannotBeNull, Assert.Single(admin.Errors).Message);
        }

        [Fact]
        public void ArgumentAssertsRejectBadArgumentsAndPassGoodOnes()
        {
            DebugHelper.AssertNotNull(new object(), "o");
            DebugHelper.AssertNoneZeroPositive(1, "n");
            DebugHelper.AssertIsValidEmail("ab@example.org", "m");
            DebugHelper.AssertNotNullNorEmpty("s", "s");
            DebugHelper.AssertNotNullNorEmpty(Guid.NewGuid(), "g");
            DebugHelper.AssertIsDefined<Kind>(Kind.Large, "k");
            DebugHelper.Assert(4, x => x > 3, "x");

            // Each guard has its own exception type. A blank string counts as empty, Guid.Empty is
            // out of range, and a non-enum type argument is not supported.
            Assert.Equal("o", Assert.Throws<ArgumentNullException>(() => DebugHelper.AssertNotNull(null, "o")).ParamName);
            Assert.Throws<IndexOutOfRangeException>(() => DebugHelper.AssertNoneZeroPositive(0, "n"));
            // Assert.Throws needs the exact type, so a bad email throws a plain Exception.
            Assert.Throws<Exception>(() => DebugHelper.AssertIsValidEmail("nope", "m"));
            Assert.Throws<ArgumentNullException>(() => DebugHelper.AssertNotNullNorEmpty("  ", "s"));
            Assert.Throws<ArgumentOutOfRangeException>(() => DebugHelper.AssertNotNullNorEmpty(Guid.Empty, "g"));
            Assert.Throws<ArgumentOutOfRangeException>(() => DebugHelper.AssertIsDefined<Kind>(5, "k"));
            Assert.Throws<NotSupportedException>(() => DebugHelper.AssertIsDefined<int>(5, "k"));
            Assert.Throws<ArgumentException>(() => DebugHelper.Assert(2, x => x > 3, "x"));
        }

        [Fact]
        public void RangeBoundsAreInclusiveAndMinAboveMaxIsRefused()
        {
            var rule = new ValidationIsInRange<Order, int>(x => x.Quantity, 1, 10);
            Assert.True(rule.Validate(new Order { Quantity = 1 }).Success);
            Assert.True(rule.Validate(new Order { Quantity = 10 }).Success);
            Assert.Equal("Quantity is less than the minimum 1.", rule.Validate(new Order { Quantity = 0 }).ErrorMessages);
            // A minimum above the maximum (5 over 4) is refused with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new ValidationIsInRange<Order, int>(x => x.Quantity, 5, 4).Validate(new Order()));
        }

        [Fact]
        public void StringLengthCountsNullAsEmpty()
        {
            var rule = Asserts<Order>.CreateRule().StringLength(x => x.Code, 2, 3);
            Assert.Equal("Code must have at least 2 characters.", rule.Validate(new Order { Code = null }).ErrorMessages);
            Assert.True(rule.Validate(new Order { Code = "abc" }).Success);
            Assert.True(Asserts<Order>.CreateRule().StringLength(x => x.Code, 0).Validate(new Order()).Success);
        }

        [Fact]
        public void ANotNullChainStopsAtANullObject()
        {
            // With NotNull on the chain, a null object gives one error and no property rule runs.
            // Without it, the property selector dereferences null.
            var status = Asserts<Order>.CreateRule(Assertion.NotNull).NotNullNorEmpty(x => x.Name).Validate(null);
            Assert.Single(status.Errors);
            Assert.Throws<NullReferenceException>(() => Asserts<Order>.CreateRule().NotNullNorEmpty(x => x.Name).Validate(null));
        }

        [Fact]
        public void AFailedOptionalConditionSkipsItsRulesWhileAMandatoryOneFails()
        {
            var condition = Asserts<Order>.CreateRule().NotNullNorEmpty(x => x.Mail);
            var subRule = Asserts<Order>.CreateRule().IsValidEmail(x => x.Mail);
            var order = new Order();
            // An empty Mail fails the condition. OptionalCondition then skips the email check,
            // while Condition reports the failure against Mail.
            Assert.True(Asserts<Order>.CreateRule().OptionalCondition(condition, subRule).Validate(order).Success);
            Assert.Equal("Mail", Assert.Single(Asserts<Order>.CreateRule().Condition(condition, subRule).Validate(order).Errors).PropertyName);

            order.Mail = "bad";
            // Once Mail is non-empty the condition holds and the email check runs.
            Assert.Equal("Mail is not in a valid email format.",
                Asserts<Order>.CreateRule().OptionalCondition(condition, subRule).Validate(order).ErrorMessages);
        }

        [Fact]
        public void ForEachReportsANullListAndEachNullItem()
        {
            var lineRule = Asserts<Line>.CreateRule().NotNullNorEmpty(l => l.Sku);
            var mandatory = Asserts<Order>.CreateRule().ForEachRule(Assertion.NotNull, Assertion.NotNull, x => x.Lines, lineRule);
            // Assertion.None on the list lets a null list pass, where the mandatory version
            // reports it.
            var lenient = Asserts<Order>.CreateRule().ForEachRule(Assertion.None, Assertion.NotNull, x => x.Lines, lineRule);

            Assert.Equal("Lines cannot be a null enumeration.", mandatory.Validate(new Order()).ErrorMessages);
            Assert.True(lenient.Validate(new Order()).Success);
            var withNulls = new Order { Lines = new List<Line> { null, new Line(), null } };
            // Errors follow item order: the null first item, then the empty Sku, then the null
            // third item.
            Assert.Equal(new[] { "Lines", "Sku", "Lines" }, mandatory.Validate(withNulls).Errors.Select(e => e.PropertyName));
        }

        [Fact]
        public void AssertValideThrowsWithEveryMessage()
        {
            // A status with no errors passes without throwing.
            ValidationStatus.AssertValide(new ValidationStatus());
            var status = Asserts<Order>.CreateRule().NotNullNorEmpty(x => x.Name).NotNullNorEmpty(x => x.Code).Validate(new Order());
            var ex = Assert.Throws<ValidationException>(() => ValidationStatus.AssertValide(status));
            // Messages are joined with Environment.NewLine in the order the rules ran.
            Assert.Equal("Order name cannot be null." + Environment.NewLine + "Code cannot be null.", ex.Message);
            Assert.Throws<NullReferenceException>(() => ValidationStatus.AssertValide(null));
            // Two statuses built separately from the same failures must compare equal under
            // Assert.Equal.
            Assert.Equal(status, Asserts<Order>.CreateRule().NotNullNorEmpty(x => x.Name).NotNullNorEmpty(x => x.Code).Validate(new Order()));
        }
    }
}
