/*
 * Validation attribute that builds, for one property, a regex check over the property's value as a
 * string. CreateValidater makes a lambda over the validated object. The lambda gets the accessor
 * expression from the base class's non-public CreateVariableAccessor, compiles and invokes it, and
 * casts the result to string. That lambda and the Regex pattern go into a ValidationMatchesRegex,
 * which InitializeValidator completes for the property.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

using Quasaren.Core.Business;
using Quasaren.Core.Business.Validation.Validater;

namespace Quasaren.Core.Business.Validation.Attribute
{


    public class ValidationMatchesRegexAttribute : ValidationBaseAttribute
    {
        public ValidationMatchesRegexAttribute()
            :base()
        {

        }


        public ValidationMatchesRegexAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey)
        {

        }

        /// <summary>
        /// The pattern is read when CreateValidater runs, so changing it later doesn't affect
        /// validators that were already built.
        /// </summary>
        private string mRegex;
        public string Regex
        {
            get { return this.mRegex; }
            set { this.mRegex = value; }
        }

        public override IValidation<object> CreateValidater(PropertyInfo property)
        {

            //pour accéder a la valeur à tester dynamiquement on crée l'expression suivante :
            //1-  (object x) = > Convert(ValidationMatchesRegexAttribute->Provider->CreateAccesor(property).Invoke(x) as string)

            ParameterExpression objectVariable = Expression.Parameter(typeof(object), "x");



            MethodInfo providerMi = typeof(ValidationBaseAttribute).GetMethod(
               "CreateVariableAccessor",
               BindingFlags.Instance | BindingFlags.NonPublic,
               null,
               new Type[] { typeof(PropertyInfo) },
               null);

            return InitializeValidator(new ValidationMatchesRegex<object>(
                Expression.Lambda<Func<object, string>>(
                    Expression.Convert(
                           Expression.Invoke(
                                // The accessor is compiled by an explicit call: Mono's expression compiler can't invoke an Expression<T> itself.
                                Expression.Call(Expression.Call(Expression.Constant(this), providerMi, Expression.Constant(property, typeof(PropertyInfo))), typeof(Expression<Func<object, object>>).GetMethod("Compile", Type.EmptyTypes)), objectVariable), typeof(string)), objectVariable)
                , mRegex),
                property);
        }
    }
}
