using System;
using System.ComponentModel.DataAnnotations;

using System.Linq.Expressions;
using Quasaren.Core.Reflection;


using Quasaren.Core.Business.Contract;
using Quasaren.Core.Collections.Generic;

namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>Represents a validation predicate.</summary>
    /// <typeparam name="T">The type of variable to be validated.</typeparam>
    public class ValidationPredicate<T, TVariable> : ValidationBase<T>
    {
        private Expression<Func<T, TVariable>> variable;
        private Expression<Func<TVariable, bool>> predicate;

        /// <summary>Instantiates a new instanced by default.</summary>
        public ValidationPredicate()
        {
        }

        /// <summary>Instantiates a new instanced by specified variable accessor.</summary>
        /// <param name="variable">The function with the variable delegate.</param>
        /// <param name="predicate">The evaluation predicate to be satisfied.</param>
        public ValidationPredicate(Expression<Func<T, TVariable>> variable, Expression<Func<TVariable, bool>> predicate)
        {
            Variable = variable;
            Predicate = predicate;
        }

        /// <summary>Instantiates a new instanced by specified property name with explicit value.</summary>
        /// <param name="propertyName"> The name of the handled property.</param>
        /// <param name="predicate"> The evaluation predicate to be satisfied.</param>
        public ValidationPredicate(string propertyName, Expression<Func<TVariable, bool>> predicate)
        {
            PropertyName = propertyName;
            Predicate = predicate;
        }

        /// <summary>Gets or sets the variable accessor .</summary>
        public Expression<Func<T, TVariable>> Variable
        {
            get { return this.variable; }
            set { this.variable = value; }
        }
        /// <summary>Gets or sets the predicate to be satisfied .</summary>
        public Expression<Func<TVariable, bool>> Predicate
        {
            get { return this.predicate; }
            set { this.predicate = value; }
        }

        /// <summary>
        /// Validates the type .
        /// </summary>
        /// <param name="t">Type to validate.</param>
        /// <returns>Validation status (<see cref="ValidationStatus"/>) .</returns>
        public override ValidationStatus Validate(T t)
        {
            // The accessor check compares against string.Empty, so a null PropertyName with a null
            // Variable gets past it and fails later when the property lookup runs.
            if (Variable == null && PropertyName == string.Empty)
            {
                throw new NotSupportedException(Quasaren.Core.Resources.ValidationMessages.VariableExpressionCannotBeNull);
            }

            if (Predicate == null)
            {
                throw new NotSupportedException(Quasaren.Core.Resources.ValidationMessages.PredicateCannotBeNull);
            }
            // The expression accessor takes precedence over PropertyName whenever both are set.
            if (Variable != null)
            {
                if (!this.Predicate.Compile().Invoke(this.Variable.Compile().Invoke(t)))
                {
                    // The failure message carries the member name and its localized name, both
                    // read from the Variable expression.
                    return CreateValidationStatus(Quasaren.Core.Resources.ValidationMessages.PredicateDoesNotConform,
                        MethodInfoHelper.GetPropertyName(this.Variable),
                        MethodInfoHelper.GetLocalizedPropertyName(this.Variable)
                        );

                }
            }
            else
            {
                // Reads the property by reflection on the runtime type of t. An unknown name makes
                // GetProperty return null. A value that is not of type TVariable fails at the
                // cast.
                if (!Predicate.Compile().Invoke((TVariable)t.GetType().GetProperty(PropertyName).GetValue(t, null)))
                {
                    return CreateValidationStatus(Quasaren.Core.Resources.ValidationMessages.PredicateDoesNotConform,
                        PropertyName, PropertyName);
                }
            }
            // An empty status means the predicate held.
            return new ValidationStatus();
        }
    }
}
