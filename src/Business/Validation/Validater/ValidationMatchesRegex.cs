/*
 * Validator that reads a string from the validated object through an expression and tests it
 * against a regular-expression pattern. Both can be given in the constructor or set later through
 * properties. Validate needs both before it can run.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq.Expressions;
using Quasaren.Core.Reflection;
using Quasaren.Core.Resources;

namespace Quasaren.Core.Business.Validation.Validater
{
    public class ValidationMatchesRegex<T>:ValidationBase<T>
    {
        private Expression<Func<T, string>> _variable;
        private string _regex;

        public ValidationMatchesRegex()
            : base()
        { }

        public ValidationMatchesRegex(Expression<Func<T, string>> variable, string regex)
            : this()
        {
            Variable = variable;
            Regex = regex;
        }

        public Expression<Func<T, string>> Variable
        {
            get { return _variable; }
            set { _variable = value; }
        }

        public string Regex
        {
            get { return _regex; }
            set { _regex = value; }
        }

        public override ValidationStatus Validate(T t)
        {
            // Missing configuration is reported by throwing, not by returning a failed status.
            if (Variable == null)
            {
                throw new NotSupportedException(ValidationMessages.VariableExpressionCannotBeNull);
            }
            else if (Regex == null)
            {
                throw new NotSupportedException(ValidationMessages.RegexCannotBeNull);
            }

            // The pattern and the accessor are rebuilt on every call, so changes to Regex or
            // Variable between calls take effect at once.
            Regex reg = new Regex(Regex);
            // A null value is tested as an empty string, so it passes only if the pattern accepts
            // empty input. Unanchored patterns succeed on a match anywhere in the value.
            if (!reg.IsMatch(Variable.Compile()(t) ?? string.Empty))
            {
                // The failure status carries the property name and its localized name, both taken
                // from the accessor expression.
                return CreateValidationStatus(ValidationMessages.ValueDoesNotMatchRegexPattern, MethodInfoHelper.GetPropertyName(Variable), MethodInfoHelper.GetLocalizedPropertyName(Variable));
            }
            // An empty status is the result when the value matches.
            return new ValidationStatus();
        }
    }
}
