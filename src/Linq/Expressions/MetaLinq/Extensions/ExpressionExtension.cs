/*
 * Tree-walking helpers for LINQ expressions. LinkNodes yields the direct children of one node for
 * the node kinds it tests. Nodes recurses through those children to yield every reachable node in
 * post-order, children before their parent, with the root last. Both are lazy iterators: nothing
 * is visited until the result is enumerated, and each new enumeration walks the tree again.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Extensions
{
    public static class ExpressionExtension
    {
        /// <summary>
        /// Yields the immediate child expressions of source. For ListInit and MemberInit only the
        /// NewExpression is yielded, not element initializers or member bindings.
        /// </summary>
        public static IEnumerable<Expression> LinkNodes(this Expression source)
        {
            Expression ex;

            // For a lambda, the body comes first and then each declared parameter.
            if (source is LambdaExpression)
            {
                ex = (source as LambdaExpression).Body;
                yield return ex;
                foreach (ParameterExpression parameter in (source as LambdaExpression).Parameters)
                {
                    ex = parameter;
                    yield return ex;
                }
            }
            else if (source is BinaryExpression)
            {
                ex = (source as BinaryExpression).Left;
                yield return ex;
                ex = (source as BinaryExpression).Right;
                yield return ex;
            }
            else if (source is ConditionalExpression)
            {
                // The branches are yielded before the condition, so Nodes lists IfTrue, IfFalse
                // and then Test.
                ex = (source as ConditionalExpression).IfTrue;
                yield return ex;
                ex = (source as ConditionalExpression).IfFalse;
                yield return ex;
                ex = (source as ConditionalExpression).Test;
                yield return ex;
            }
            else if (source is InvocationExpression)
            {
                foreach (Expression parameter in (source as InvocationExpression).Arguments)
                {
                    ex = parameter;
                    yield return ex;
                }
                // The invoked lambda or delegate comes after the arguments.
                ex = (source as InvocationExpression).Expression;
                yield return ex;
            }
            else if (source is ListInitExpression)
            {
                ex = (source as ListInitExpression).NewExpression;
                yield return ex;
            }
            else if (source is MemberExpression)
            {
                // A static member has no target, and nothing is yielded.
                if ((source as MemberExpression).Expression != null)
                {
                    ex = (source as MemberExpression).Expression;
                    yield return ex;
                }
            }
            else if (source is MemberInitExpression)
            {
                ex = (source as MemberInitExpression).NewExpression;
                yield return ex;
            }
            else if (source is MethodCallExpression)
            {
                // Arguments come before the instance target. A static call has a null Object, so
                // only its arguments are yielded.
                foreach (Expression parameter in (source as MethodCallExpression).Arguments)
                {
                    ex = parameter;
                    yield return ex;
                }
                if ((source as MethodCallExpression).Object != null)
                {
                    ex = (source as MethodCallExpression).Object;
                    yield return ex;
                }
            }
            else if (source is NewArrayExpression)
            {
                foreach (Expression initializer in (source as NewArrayExpression).Expressions)
                {
                    ex = initializer;
                    yield return ex;
                }
            }
            else if (source is NewExpression)
            {
                foreach (Expression argument in (source as NewExpression).Arguments)
                {
                    ex = argument;
                    yield return ex;
                }
            }
            else if (source is TypeBinaryExpression)
            {
                ex = (source as TypeBinaryExpression).Expression;
                yield return ex;
            }
            else if (source is UnaryExpression)
            {
                ex = (source as UnaryExpression).Operand;
                yield return ex;
            }
            // Constants, parameters and any node kind not tested above have no children here.
            yield break;
        }
        /// <summary>
        /// Performs a recursive post-order walk in which each child's whole subtree comes before
        /// source itself. For x + 1 the order is x, 1, Add. For the lambda x =&gt; x + 1 it is x,
        /// 1, Add, x, lambda: the parameter appears once where the body uses it and once more from
        /// Parameters. One nested iterator is active per level of depth.
        /// </summary>
        public static IEnumerable<Expression> Nodes(this Expression source)
        {
            Expression ex;

            foreach (Expression linkNode in source.LinkNodes())
            {
                foreach (Expression node in linkNode.Nodes())
                {
                    ex = node;
                    yield return ex;
                }
            }
            ex = source;
            yield return ex;
            yield break;
        }
    }
}
