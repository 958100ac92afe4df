/*
 * Lets a rule chain validate a nested value. The variable picks that value out of the checked
 * object, and each sub-rule then validates it. All their failures are merged into one status.
 */
using System;
using System.Linq.Expressions;
using Quasaren.Core.Reflection;

namespace Quasaren.Core.Business.Validation.Asserter
{
    /// <summary>
    /// Runs the sub-rules against the value the variable selects; with the NotNull assertion a null
    /// value is one failure and the sub-rules don't run.
    /// </summary>
    public class SubRuleAssertionChain<T, TNew> : AssertionChain<T>
    {
        public SubRuleAssertionChain()
        {
        }

        public SubRuleAssertionChain(Assertion assertion, Expression<Func<T, TNew>> variable, params IValidation<TNew>[] subRules)
            : this()
        {
            this.Assertion = assertion;
            this.Variable = variable;
            this.SubRules = subRules;
        }

        public Assertion Assertion { get; set; }

        public Expression<Func<T, TNew>> Variable { get; set; }

        public IValidation<TNew>[] SubRules { get; set; }

        public override ValidationStatus Validate(T t)
        {
            // Both checks throw before the expression is compiled, so a chain missing its variable
            // or sub-rules cannot report success.
            if (this.Variable == null)
                throw new NotSupportedException(Quasaren.Core.Resources.ValidationMessages.VariableExpressionCannotBeNull);
            if (this.SubRules == null)
                throw new NotSupportedException(Quasaren.Core.Resources.ValidationMessages.SubRulesCannotBeNull);

            // The expression is compiled again on every Validate call.
            TNew value = this.Variable.Compile().Invoke(t);

            // Any other assertion passes a null value on to the sub-rules. For a value type TNew
            // this test never matches.
            if (this.Assertion == Assertion.NotNull && value == null)
                return this.CreateValidationStatus(Quasaren.Core.Resources.ValidationMessages.CannotBeNull, this.Variable.GetPropertyName(), this.Variable.GetLocalizedPropertyName());

            ValidationStatus status = new ValidationStatus();
            // Sub-rules run in array order, and their failures are appended in that order. An
            // empty array gives a status with no failures.
            foreach (var subRule in this.SubRules)
            {
                status.AppendValidation(subRule.Validate(value));
            }
            return status;
        }
    }
}
