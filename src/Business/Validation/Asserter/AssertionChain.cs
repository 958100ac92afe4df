using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Quasaren.Core.Resources;
using Quasaren.Core.Reflection;
using Quasaren.Core.Business.Validation.Validater;

namespace Quasaren.Core.Business.Validation.Asserter
{    
    /// <summary>
    /// A rule that runs a list of rules in the order they were added and gathers every failure;
    /// each builder method adds one rule and returns this chain so calls can be chained.
    /// </summary>
    public class AssertionChain<T> : ValidationBase<T>
    {
        private List<IValidation<T>> m_validations;

        public AssertionChain()
        {
            BaseAssertion = Assertion.None;
            this.Validations = new List<IValidation<T>>();
        }

        public AssertionChain(Assertion baseAssertion) : this()
        {
            this.BaseAssertion = baseAssertion;
        }

        private List<IValidation<T>> Validations
        {
            get { return m_validations; }
            set { m_validations = value; }
        }

        /// <summary>
        /// Gets or sets the base assertion.
        /// </summary>
        /// <value>The base assertion.</value>
        public Assertion BaseAssertion { get; set; }
        #region Method Chaining

        /// <summary>
        /// Sets the this.NextValidation method with the new chain.
        /// </summary>
        public AssertionChain<T> NextValidation { get; set;}

        #endregion
        /// <summary>
        /// Implements interface for <see cref="IValidation{T}"/>.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override ValidationStatus Validate(T t)
        {
            // With NotNull, a null object stops here with a single failure and no other rule runs;
            // otherwise null is handed to each rule.
            if (this.BaseAssertion == Assertion.NotNull && t == null)
            {
                return CreateValidationStatus(ValidationMessages.CannotBeNull);
            }

            ValidationStatus list = new ValidationStatus();
            // Every rule runs even after a failure, so all failures are reported together.
            foreach (IValidation<T> validation in this.Validations)
            {
                list.AppendValidation(validation.Validate(t));
            }

            return list;
        }

        #region Optional

        /// <summary>
        /// Evaluates the condition if valid, then implements the subsequent validations.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="subRules">The sub rules.</param>
        /// <returns></returns>
        public AssertionChain<T> OptionalCondition(IValidation<T> condition, params IValidation<T>[] subRules)
        {
            // Non-mandatory condition; how Mandatory changes the outcome is decided by
            // ValidationCondition.
            return this.Condition(false, condition, subRules);
        }

        /// <summary>
        /// Evaluates the condition (in otherwords, sub class immediately returns true if the condition is not met).
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="subRules">The sub rules.</param>
        /// <returns></returns>
        public AssertionChain<T> Condition(IValidation<T> condition, params IValidation<T>[] subRules)
        {
            return this.Condition(condition, null, subRules);
        }

        public AssertionChain<T> Condition(IValidation<T> condition, string message, params IValidation<T>[] subRules)
        {
            // These overloads default to a mandatory condition.
            return this.Condition(true, condition, message, subRules);
        }

        public AssertionChain<T> Condition(bool mandatory, IValidation<T> condition, params IValidation<T>[] subRules)
        {
            return this.Condition(mandatory, condition, null, subRules);
        }

        public AssertionChain<T> Condition(bool mandatory, IValidation<T> condition, string message, params IValidation<T>[] subRules)
        {
            // The message is set on the condition rule, so it overrides that rule's default
            // message.
            this.Validations.Add(new ValidationCondition<T>(condition, subRules) { Mandatory = mandatory, Message = message });
            return this;
        }

        /// <summary>
        /// Validates all property of the object.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public AssertionChain<T> ValidateObject(Expression<Func<T, object>> variable)
        {
            return this.ValidateObject(variable, null);
        }

        /// <summary>
        /// Validates all properties of the object.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="validater">The validater.</param>
        /// <returns></returns>
        public AssertionChain<T> ValidateObject(Expression<Func<T, object>> variable, Type validater)
        {
            // A null validater type is passed through, leaving the choice to
            // ValidationValidateObject.
            this.Validations.Add(new ValidationValidateObject<T>(variable) { Validater = validater });
            return this;
        }

        #endregion

        #region Null
        /// <summary>
        /// Evaluates the variable to be true against the null condition
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public AssertionChain<T> NotNull(Expression<Func<T, T>> variable)
        {
            return this.NotNull(variable, null);
        }

        /// <summary>
        /// Evaluates the variable to be true against the null condition
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> NotNull(Expression<Func<T, T>> variable, string message)
        {
            this.Validations.Add(new ValidationNotNull<T>(variable) { Message = message });
            return this;
        }

        /// <summary>
        /// Evaluates the variable to be true against the null condition and whether it is an empty string.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public AssertionChain<T> NotNullNorEmpty(Expression<Func<T, string>> variable)
        {
            return this.NotNullNorEmpty(variable, null);
        }

        /// <summary>
        /// Evaluates the variable to be true against the null condition and whether it is an empty string.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> NotNullNorEmpty(Expression<Func<T, string>> variable, string message)
        {
            this.Validations.Add(new ValidationNotNullNorEmpty<T>(variable) { Message = message });
            return this;
        }

        /// <summary>
        /// Evaluates the variable to be true against the null condition and whether it is an empty guid
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public AssertionChain<T> NotNullNorEmpty(Expression<Func<T, Guid>> variable)
        {
            return this.NotNullNorEmpty(variable, null);
        }

        /// <summary>
        /// Evaluates the variable to be true against the null condition and whether it os an empty guid
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> NotNullNorEmpty(Expression<Func<T, Guid>> variable, string message)
        {
            this.Validations.Add(new ValidationNotNullNorEmptyGuid<T>(variable) { Message = message });
            return this;
        }
        #endregion

        #region Default Values
        /// <summary>
        /// Not (0), not (negative), integer based on Sql Server's Int data type.
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public AssertionChain<T> NoneZeroPositive(Expression<Func<T, long>> variable)
        {
            return this.NoneZeroPositive(variable, null);
        }

        /// <summary>
        /// Not (0), not (negative), integer based on Sql Server's Int data type.
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public AssertionChain<T> NoneZeroPositive(Expression<Func<T, long>> variable, string message)
        {
            // The range is 1 to int.MaxValue inclusive; values above int.MaxValue fail although the
            // property is a long.
            this.Validations.Add(new ValidationIsInRange<T, long>(variable, 1, int.MaxValue) { Message = message});
            return this;
        }

        #endregion


        #region Range

        /// <summary>
        /// Evaluates the variable to be between the minimum and maximum (inclusively), so for example 4 is between 4 and 6, and also 4 to 4.
        /// </summary>
        /// <typeparam name="TVariable">The type of the min and max.</typeparam>
        /// <param name="variable">The variable.</param>
        /// <param name="min">The min inclusive value.</param>
        /// <param name="max">The max inclusive value.</param>
        /// <returns></returns>
        public AssertionChain<T> IsInRange<TVariable>(Expression<Func<T, TVariable>> variable, TVariable min, TVariable max)
			where TVariable : IComparable
		{
            return this.IsInRange(variable, min, max, null);
        }

        /// <summary>
        /// Evaluates the variable to be between the minimum and maximum (inclusively), so for example 4 is between 4 and 6, and also 4 to 4.
        /// </summary>
        /// <typeparam name="TVariable">The type of the min and max.</typeparam>
        /// <param name="variable">The variable.</param>
        /// <param name="min">The min inclusive value.</param>
        /// <param name="max">The max inclusive value.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> IsInRange<TVariable>(Expression<Func<T, TVariable>> variable, TVariable min, TVariable max, string message)
			where TVariable : IComparable
		{
			// Bounds are inclusive at both ends; for min 4 and max 6, the values 4, 5 and 6 pass.
			this.Validations.Add(new ValidationIsInRange<T, TVariable>(variable, min, max) { Message = message });
			return this;
		}

        #endregion

        #region RegExp

        /// <summary>
        /// Evaluates the string to be a valid email address.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public AssertionChain<T> IsValidEmail(Expression<Func<T, string>> variable)
        {
            // Unlike the other builders, the default message is passed explicitly instead of null.
            return this.IsValidEmail(variable, ValidationMessages.IsNotInAValidEmailFormat);
        }

        /// <summary>
        /// Evaluates the string to be a valid email address.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> IsValidEmail(Expression<Func<T, string>> variable, string message)
        {
            this.Validations.Add(new ValidationMatchesRegex<T>(variable, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$") { Message = message });
            return this;
        }

        /// <summary>
        /// Evaluates the variable to match the regular expression
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="regex">The regex.</param>
        /// <returns></returns>
        public AssertionChain<T> MatchesRegex(Expression<Func<T, string>> variable, string regex)
        {
            return this.MatchesRegex(variable, regex, null);
        }

        /// <summary>
        /// Evaluates the variable to match the regular expression
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="regex">The regex.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> MatchesRegex(Expression<Func<T, string>> variable, string regex, string message)
        {
            this.Validations.Add(new ValidationMatchesRegex<T>(variable, regex) { Message = message });
            return this;
        }

        #endregion

        #region Enum

        /// <summary>
        /// Evaluates that value fits inside of the range of one of the possible enumeration values.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public AssertionChain<T> EnumIsDefined(Expression<Func<T, Enum>> variable)
        {
            return this.EnumIsDefined(variable, null);
        }

        /// <summary>
        /// Evaluates that value fits inside of the range of one of the possible enumeration values.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> EnumIsDefined(Expression<Func<T, Enum>> variable, string message)
        {
            this.Validations.Add(new ValidationEnumIsDefined<T>(variable) { Message = message });
            return this;
        }

        #endregion

        #region Predicate

        /// <summary>
        /// Evaluates that the predicate to return true.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns></returns>
        public AssertionChain<T> Predicate<TVariable>(Expression<Func<T, TVariable>> variable, Expression<Func<TVariable, bool>> predicate)
        {
            return this.Predicate(variable, predicate, null);
        }

        /// <summary>
        /// Evaluates that the predicate to return true.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="predicate">The predicate.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> Predicate<TVariable>(Expression<Func<T, TVariable>> variable, Expression<Func<TVariable, bool>> predicate, string message)
        {
            this.Validations.Add(new ValidationPredicate<T, TVariable>(variable, predicate) { Message = message });
            return this;
        }

        #endregion

        #region Equals

        /// <summary>
        /// Evaluates the equals value to the compile
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public AssertionChain<T> Equals<TVariable>(Expression<Func<T, TVariable>> variable, TVariable value)
        {
            // Named Equals, this overload hides nothing from object.Equals but is picked for calls
            // with an expression and a value.
            return this.Equals(variable, value, null);
        }

        /// <summary>
        /// Evaluates the equals value to the compiler
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="value">The value.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> Equals<TVariable>(Expression<Func<T, TVariable>> variable, TVariable value, string message)
        {
            this.Validations.Add(new ValidationEquals<T, TVariable>(variable, value) { Message = message });
            return this;
        }
        #endregion

        #region StringLength

        /// <summary>
        /// Evaluates the string length using the maximum value.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="max">The maximum value.</param>
        /// <returns></returns>
        public AssertionChain<T> StringLength(Expression<Func<T, string>> variable, int max)
        {            
            // A null minimum leaves only the maximum to be checked.
            return this.StringLength(variable, null, max);
        }

        /// <summary>
        /// Evaluates the string length using a range of values.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <returns></returns>
        public AssertionChain<T> StringLength(Expression<Func<T, string>> variable, int? min, int max)
        {
            return this.StringLength(variable, min, max, null);
        }

        /// <summary>
        /// Evaluates the string length using a range of values.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public AssertionChain<T> StringLength(Expression<Func<T, string>> variable, int? min, int max, string message)
        {
            this.Validations.Add(new ValidationStringLength<T>(variable, min, max) { Message = message });
            return this;
        }

        #endregion

        #region Objects
        /// <summary>
		/// Adds a subrule to evaluate in the new assertion chain.
		/// </summary>
		/// <param name="newAssertion">The new assertion.</param>
		/// <param name="variable">The variable.</param>
		/// <param name="subRules">The sub rules.</param>		
		/// <returns></returns>
		public AssertionChain<T> SubRule<TNew>(Assertion newAssertion, Expression<Func<T, TNew>> variable, params IValidation<TNew>[] subRules)
		{
			// The nested rules run against the value selected by variable, under the given
			// assertion on that value.
			this.Validations.Add(new SubRuleAssertionChain<T, TNew>(newAssertion, variable, subRules));
			return this;
		}

        #endregion

        #region Iterations
        /// <summary>
		/// Adds a foreach rule where each item is evaluated in the new assertion chain.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="subRules">The sub rules.</param>		
		/// <returns></returns>
		public AssertionChain<T> ForEachRule<TNew>(Assertion listAssertion, Assertion itemAssertion, Expression<Func<T, IEnumerable<TNew>>> variable, params IValidation<TNew>[] subRules)
		{
			this.Validations.Add(new ForEachAssertionChain<T, TNew>(listAssertion, itemAssertion, variable, subRules));
			return this;
		}
        #endregion
    }

    /// <summary>
    /// Runs the sub-rules against every item of a selected sequence; it uses its own properties and
    /// ignores the base chain's Validations and BaseAssertion.
    /// </summary>
    public class ForEachAssertionChain<T, TNew> : AssertionChain<T>
    {
        public ForEachAssertionChain()
        {

        }

        public ForEachAssertionChain(Assertion listAssertion, Assertion itemAssertion, System.Linq.Expressions.Expression<System.Func<T, System.Collections.Generic.IEnumerable<TNew>>> variable, params IValidation<TNew>[] subRules)
            : this()
        {
            this.ListAssertion = listAssertion;
            this.ItemAssertion = itemAssertion;
            this.Variable = variable;
            this.SubRules = subRules;
        }

        public Assertion ListAssertion
        {
            get;
            set;
        }

        public Assertion ItemAssertion
        {
            get;
            set;
        }

        public System.Linq.Expressions.Expression<System.Func<T, System.Collections.Generic.IEnumerable<TNew>>> Variable
        {
            get;
            set;
        }

        public IValidation<TNew>[] SubRules
        {
            get;
            set;
        }

        public string NullItemMessage
        {
            get;
            set;
        }

        public override ValidationStatus Validate(T t)
        {
            // A missing expression or sub-rule array is a set-up fault and throws instead of
            // reporting a failure.
            if (this.Variable == null)
                throw new System.NotSupportedException(Quasaren.Core.Resources.ValidationMessages.VariableExpressionCannotBeNull);
            if (this.SubRules == null)
                throw new System.NotSupportedException(Quasaren.Core.Resources.ValidationMessages.SubRulesCannotBeNull);

            // Compiled on every call; the cast is redundant because the expression already returns
            // the sequence type.
            System.Collections.Generic.IEnumerable<TNew> inVariable = this.Variable.Compile().Invoke(t);

            // With ListAssertion NotNull a null sequence is one failure; otherwise a null sequence
            // passes with no failures.
            if (this.ListAssertion == Assertion.NotNull && inVariable == null)
                return this.CreateValidationStatus(Quasaren.Core.Resources.ValidationMessages.CannotBeANullEnumeration, this.Variable.GetPropertyName(), this.Variable.GetLocalizedPropertyName());

            ValidationStatus status = new ValidationStatus();
            if (inVariable == null)
                return status;
            // Failures from every item are added to one status, so a list of three invalid items
            // reports each one.
            foreach (var item in inVariable)
            {
                // A null item with ItemAssertion NotNull is reported once and its sub-rules are
                // skipped; without that assertion the null is handed to the sub-rules.
                if (this.ItemAssertion == Assertion.NotNull && item == null)
                {
                    // NullItemMessage overrides the default text, and the base Message in turn
                    // overrides both inside CreateValidationStatus.
                    status.AppendValidation(this.CreateValidationStatus(this.GetMessage(Quasaren.Core.Resources.ValidationMessages.ThereIsANullItemInTheEnumeration, this.NullItemMessage), this.Variable.GetPropertyName(), this.Variable.GetLocalizedPropertyName()));
                }
                else
                {
                    foreach (var subRule in this.SubRules)
                    {
                        status.AppendValidation(subRule.Validate(item));
                    }
                }
            }
            return status;
        }
    }
}
