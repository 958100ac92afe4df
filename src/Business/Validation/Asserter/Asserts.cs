using System;
using Quasaren.Core.Business.Services;
using System.Linq.Expressions;
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Resources;

namespace Quasaren.Core.Business.Validation.Asserter
{
    /// <summary>Represents a set of expression based assertion facilities.</summary>
    /// <typeparam name="T">The type of the object to assert.</typeparam>
    public static class Asserts<T>
    {
        /// <summary>
        /// Tests an object .
        /// </summary>
        /// <param name="t">Object to be tested (<typeparamref name="T"/>).</param>
        /// <returns>Validation status (<see cref="ValidationStatus"/>) .</returns>
        public static ValidationStatus Validate(T t)
        {
            // Validates the object as a whole with the identity lambda x => x. A null t therefore
            // yields a NotNull assertion status and does not throw here.
            ValidationStatus validationStatus;
            Expression<Func<T, object>> lambda = x => x;
            validationStatus = CreateRule(Assertion.NotNull)
                .ValidateObject(lambda)
                .Validate(t);
            return validationStatus;
        }

        /// <summary>
        /// Creates the assertion based on no assertions .
        /// </summary>
        public static AssertionChain<T> CreateRule()
        {
            // An empty chain, to which the caller adds assertions.
            return new AssertionChain<T>();
        }

        /// <summary>
        /// Creates the assertion based on other assertion given in parameter .
        /// </summary>
        /// <param name="baseAssertion">Primary assertion chain.</param>
        public static AssertionChain<T> CreateRule(Assertion baseAssertion)
        {
            // The chain starts from the given base assertion, for example Assertion.NotNull as
            // Validate uses.
            return new AssertionChain<T>(baseAssertion);
        }
    }
}
