/*
 * Validation attribute that builds, for one property, a range check over the property's value read
 * as a long. CreateValidater composes a lambda that takes the validated object as object. The
 * lambda asks the base class's non-public CreateVariableAccessor for the property's accessor
 * expression, compiles it, invokes it on the object and passes the result to Convert.ToInt64. That
 * lambda goes with Min and Max into a ValidationIsInRange, which InitializeValidator completes for
 * the property.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

using Quasaren.Core.Business;
using Quasaren.Core.Business.Validation.Validater;

namespace Quasaren.Core.Business.Validation.Attribute
{


    public class ValidationIsInRangeAttribute : ValidationBaseAttribute
    {

        public ValidationIsInRangeAttribute()
            : base()
        {
            // Defaulting to the full long range means that an attribute with neither Min nor Max
            // set accepts every value that converts.
            this.Min = long.MinValue;
            this.Max = long.MaxValue;
        }


        /// <summary>
        /// Starts with the same unbounded range as the default constructor.
        /// </summary>
        public ValidationIsInRangeAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey)
        {
            this.Min = long.MinValue;
            this.Max = long.MaxValue;
        }


        private long mMin;
        public long Min
        {
            get { return mMin; }
            set { mMin = value; }
        }

        private long mMax;
        public long Max
        {
            get { return mMax; }
            set { mMax = value; }
        }


        public override IValidation<object> CreateValidater(PropertyInfo property)
        {

            //pour accéder a la valeur à tester dynamiquement on crée l'expression suivante :
            //1-  (object x) = > ValidationIsInRangeAttribute->Provider->CreateAccesor(property).Invoke(x)
            //2- Convert.ToInt64 ((object x) = > ValidationIsInRangeAttribute->Provider->CreateAccesor(property).Invoke(x))

            ParameterExpression objectVariable = Expression.Parameter(typeof(object), "x");


            // The object overload turns a null value into 0, which is then checked as 0 against
            // Min and Max; a value that can't convert, such as "abc", throws FormatException when
            // the validator runs.
            MethodInfo convertMethod = typeof(Convert).GetMethod("ToInt64", new Type[] { typeof(object) });

            // Found by reflection because it is non-public; the one-PropertyInfo signature selects
            // the overload.
            MethodInfo providerMi = typeof(ValidationBaseAttribute).GetMethod(
               "CreateVariableAccessor",
               BindingFlags.Instance | BindingFlags.NonPublic,
               null,
               new Type[] { typeof(PropertyInfo) },
               null);

            return InitializeValidator(new ValidationIsInRange<object, long>(
                Expression.Lambda<Func<object, long>>(Expression.Call(convertMethod,
                            Expression.Invoke(
                                 // The accessor is compiled by an explicit call: Mono's expression compiler can't invoke an Expression<T> itself.
                                 Expression.Call(Expression.Call(Expression.Constant(this), providerMi, Expression.Constant(property, typeof(PropertyInfo))), typeof(Expression<Func<object, object>>).GetMethod("Compile", Type.EmptyTypes)), objectVariable)), objectVariable),
                Min, Max), property);
        }

    }
}
