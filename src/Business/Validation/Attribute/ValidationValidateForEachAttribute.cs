/*
 * Builds a validator for a property that holds a collection, checking the collection as a whole
 * and each of its items. CreateValidater records the property and returns a
 * ValidationValidateObject whose factory calls CreateValidationAdapter with the object being
 * validated. That adapter reads the property's value from the object and runs a
 * ForEachAssertionChain over it. It then wraps the resulting status in a Stub. Without
 * ItemValidater it throws NotImplementedException.
 */
namespace Quasaren.Core.Business.Validation.Attribute
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Reflection;
    using Asserter;
    using Reflection;
    using Resources;
    using Validater;

    public class ValidationValidateForEachAttribute : ValidationBaseAttribute
    {
        /// <summary>
        /// Set by CreateValidater and read by CreateValidationAdapter, so the adapter relies on
        /// CreateValidater having run first; it holds the last property passed.
        /// </summary>
        private PropertyInfo _property;

        public ValidationValidateForEachAttribute() : base() {}

        public ValidationValidateForEachAttribute(Type messageResourceManagerProvider, String messageResourceKey) : base(messageResourceManagerProvider, messageResourceKey) {}

        #region IEnumerableValidationAttribute Members

        public Assertion ListAssertion { get; set; }

        public Assertion ItemAssertion { get; set; }

        public Type ItemValidater { get; set; }

        #endregion

        public override IValidation<Object> CreateValidater(PropertyInfo property)
        {
            _property = property;

            return
                InitializeValidator(new ValidationValidateObject<Object>(x => CreateValidationAdapter(x)), property);

        }

        /// <summary>
        /// Copies the items into a new list, so an empty enumerable gives an empty list rather than
        /// null.
        /// </summary>
        private IEnumerable<Object> CreateEnumerationAdapter(Object x)
        {
            // A null list stays null, for the chain's own null-enumeration check.
            if (x == null)
                return null;

            var list = new List<Object>();

            // A value that is not IEnumerable throws InvalidCastException.
            foreach (var item in ((IEnumerable)x))
            {
                list.Add(item);
            }

            return list;
        }

        private IValidation<Object> CreateValidationAdapter(Object x)
        {
            if (ItemValidater != null)
            {
                // The accessor expression is compiled again on every call.
                var source = CreateVariableAccessor(_property).Compile()(x);

                // Each item goes to one ValidationValidateObject with an identity selector, so the
                // item itself is checked by the ItemValidater type.
                var chain = new ForEachAssertionChain<Object, Object>(ListAssertion, ItemAssertion, variable => CreateEnumerationAdapter(variable), new IValidation<Object>[] { new ValidationValidateObject<Object>(y => y) { Validater = ItemValidater } })
                            {
                                PropertyName = _property.Name
                            };
                // Validation happens here, when the adapter is created, not when the returned
                // object's Validate is called.
                var status = chain.Validate(source);

                return new Stub
                       {
                           Status = status
                       };
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the stored status whatever argument it is given.
        /// </summary>
        private class Stub : IValidation<Object>
        {

            public ValidationStatus Status { get; set; }

            public ValidationStatus Validate(Object t)
            {
                return Status;
            }
        }
    }
}
