using System;
using System.ComponentModel;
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
    }
}
