using System;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel.DataAnnotations;


namespace Quasaren.Core.Business.Validation.Validater
{
    /// <summary>Represents a validation object.</summary>
    /// <typeparam name="T">The type which be validated.</typeparam>
    public class ValidationValidateObject<T> : ValidationBase<T>
    {
        private Expression<Func<T, object>> variable;
        private Type validater;

        /// <summary>Instantiates a new instanced by default.</summary>
        public ValidationValidateObject()
        {
        }

        /// <summary>Instantiates a new instanced by specified variable accessor and default .</summary>
        /// <param name="variable">The function with the variable delegate.</param>
        public ValidationValidateObject(Expression<Func<T, object>> variable)
        {
            Variable = variable;
        }

        /// <summary>Gets or sets the variable accessor .</summary>
        public Expression<Func<T, object>> Variable
        {
            get { return this.variable; }
            set { this.variable = value; }
        }

        public Type Validater
        {
            get { return validater; }
            set { validater = value; }
        }

        /// <summary>
        /// Throws NotSupportedException when no variable accessor is set. The accessor is compiled
        /// again on every call, so callers that validate in a tight loop pay that cost each time.
        /// </summary>
        public override ValidationStatus Validate(T t)
        {
            if (Variable == null)
            {
                throw new NotSupportedException(Quasaren.Core.Resources.ValidationMessages.VariableExpressionCannotBeNull);
            }

            //Get the value to validate
            object value = Variable.Compile().Invoke(t);

            // Default or custom validation
            var status = new ValidationStatus();
            if (this.Validater != null)
            {
                // With a custom validater type, the contract is closed over that type and its
                // Validate method is invoked on the extracted value itself. This passes the value
                // both as the target and as the argument.
                Type genericType = typeof(IValidation<>).MakeGenericType(this.Validater);
                MethodInfo method = genericType.GetMethod("Validate");
                object validation = method.Invoke(value, new object[]{value});
                status.AppendValidation((ValidationStatus)validation);
            }
            else
            {
                // With no custom validater, only a value that implements IValidation<T> validates
                // itself. It receives the outer object t, not the value.
                if (value is IValidation<T>)
                {
                    status.AppendValidation(((IValidation<T>)value).Validate(t));
                }
            }

            // Data annotation validation
            status.AppendValidation(Quasaren.Core.Business.Validation.Attribute.ValidationAttributeHelper.Validate(value));

            // Data annotation errors on the value are appended after the custom or self
            // validation, so the returned status always carries both.
            return status;
        }
    }
}
