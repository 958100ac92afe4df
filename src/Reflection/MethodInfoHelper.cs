using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Quasaren.Core.Configuration;

namespace Quasaren.Core.Reflection
{
    /// <summary>
    /// Names of the members and methods that expressions and call sites refer to.
    /// </summary>
    public static class MethodInfoHelper
    {
        #region Property names

        /// <summary>
        /// The name of the property (or field) the expression's body reads, or null when the body
        /// reads no member.
        /// </summary>
        public static string GetPropertyName<T, TResult>(this Expression<Func<T, TResult>> expression)
        {
            MemberInfo member = GetMember(expression);
            return member == null ? null : member.Name;
        }

        public static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            return GetPropertyName<T, object>(expression);
        }

        /// <summary>
        /// The display name of the member the expression reads (its DisplayNameAttribute), else
        /// its name; null when the body reads no member.
        /// </summary>
        public static string GetLocalizedPropertyName<T, TResult>(this Expression<Func<T, TResult>> expression)
        {
            MemberInfo member = GetMember(expression);
            if (member == null)
            {
                return null;
            }
            var displayNames = member.GetCustomAttributes(typeof(DisplayNameAttribute), true);
            return displayNames.Length > 0 ? ((DisplayNameAttribute)displayNames[0]).DisplayName : member.Name;
        }

        private static MemberInfo GetMember(LambdaExpression expression)
        {
            if (expression == null)
            {
                return null;
            }
            Expression body = expression.Body;
            while (body.NodeType == ExpressionType.Convert || body.NodeType == ExpressionType.ConvertChecked)
            {
                body = ((UnaryExpression)body).Operand;
            }
            var memberExpression = body as MemberExpression;
            return memberExpression == null ? null : memberExpression.Member;
        }

        #endregion

        #region Method names

        /// <summary>
        /// The name a traced section of the method takes: the method's name, qualified by its
        /// type's full name unless the ShowMethodSimpleName setting says otherwise.
        /// </summary>
        public static string GetMethodName(MethodBase method)
        {
            return ConfiguratorControler.ShowMethodSimpleName ? method.Name : method.DeclaringType.FullName + "." + method.Name;
        }

        /// <summary>
        /// The name a configured method entry is compared with: the method's own name.
        /// </summary>
        public static string GetMethodConfigName(MethodBase method)
        {
            return method.Name;
        }

        #endregion

        #region Generic methods

        /// <summary>
        /// The generic method definition of type named name whose parameters are of the types
        /// given (an open type such as IQueryable&lt;&gt; stands for any of its constructions), and
        /// whose return type is returnType when one is given, closed over typeArguments. Where
        /// several overloads fit, the one declared first.
        /// </summary>
        public static MethodInfo GetGenericMethod(Type type, string name, Type[] typeArguments, Type[] parameterTypes, Type returnType)
        {
            MethodInfo definition = type.GetMethods()
                .Where(m => m.Name == name && m.IsGenericMethodDefinition && m.GetGenericArguments().Length == typeArguments.Length)
                .Where(m => m.GetParameters().Length == parameterTypes.Length
                    && m.GetParameters().Select(p => p.ParameterType).Zip(parameterTypes, IsOfType).All(fits => fits))
                .Where(m => returnType == null || IsOfType(m.ReturnType, returnType))
                .OrderBy(m => m.MetadataToken)
                .First();
            return definition.MakeGenericMethod(typeArguments);
        }

        private static bool IsOfType(Type type, Type expected)
        {
            return expected.IsGenericTypeDefinition
                ? type.IsGenericType && type.GetGenericTypeDefinition() == expected
                : type == expected;
        }

        /// <summary>
        /// The method the lambda's body calls.
        /// </summary>
        public static MethodInfo GetMethodInfo<T>(Expression<Func<T>> expression)
        {
            return ((MethodCallExpression)expression.Body).Method;
        }

        #endregion
    }
}
