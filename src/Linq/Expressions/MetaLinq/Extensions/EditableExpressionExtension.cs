/*
 * Walks trees of editable expression nodes. LinkNodes yields the direct children of one node,
 * chosen by its type, and Nodes recurses through them to yield every node under and including the
 * source, children before their parent. Both are lazy iterators: nothing is visited until
 * enumeration, and each new enumeration walks the tree again.
 */
using System.Collections.Generic;
using Quasaren.Core.Linq.Expressions.MetaLinq.Expressions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Extensions
{
    public static class EditableExpressionExtension
    {
        /// <summary>
        /// The first matching type test wins, so a subclass of a type tested earlier takes that
        /// earlier branch; a node whose type matches no test yields nothing and is a leaf for
        /// Nodes.
        /// </summary>
        public static IEnumerable<EditableExpression> LinkNodes(this EditableExpression source)
        {
            if (source is EditableLambdaExpression)
            {
                // The body comes before the parameters, so Nodes lists the body's subtree first.
                yield return (source as EditableLambdaExpression).Body;
                foreach (var param in (source as EditableLambdaExpression).Parameters)
                {
                    yield return param;
                }
            }
            else if (source is EditableBinaryExpression)
            {
                yield return (source as EditableBinaryExpression).Left;
                yield return (source as EditableBinaryExpression).Right;
            }
            else if (source is EditableConditionalExpression)
            {
                // The test is yielded last, so in Nodes its subtree follows both branches.
                yield return (source as EditableConditionalExpression).IfTrue;
                yield return (source as EditableConditionalExpression).IfFalse;
                yield return (source as EditableConditionalExpression).Test;
            }
            else if (source is EditableInvocationExpression)
            {
                foreach (var arg in (source as EditableInvocationExpression).Arguments)
                {
                    yield return arg;
                }
            }
            else if (source is EditableListInitExpression)
            {
                // Initializer arguments are flattened after the new expression; the initializer
                // objects themselves are not yielded.
                yield return (source as EditableListInitExpression).NewExpression;
                foreach (var init in (source as EditableListInitExpression).Initializers)
                {
                    foreach (var arg in init.Arguments)
                    {
                        yield return arg;
                    }
                }
            }
            else if (source is EditableMemberExpression)
            {
                // No null check here, unlike the method-call branch: a null child reaches Nodes,
                // where every type test fails, so it is yielded as a null element.
                yield return (source as EditableMemberExpression).Expression;
            }
            else if (source is EditableMemberInitExpression)
            {
                // Only the constructor call is walked; member bindings are not yielded.
                yield return (source as EditableMemberInitExpression).NewExpression;
            }
            else if (source is EditableMethodCallExpression)
            {
                foreach (var arg in (source as EditableMethodCallExpression).Arguments)
                {
                    yield return arg;
                }
                // The target is yielded after the arguments and skipped when null.
                if ((source as EditableMethodCallExpression).Object != null)
                {
                    yield return (source as EditableMethodCallExpression).Object;
                }
            }
            else if (source is EditableNewArrayExpression)
            {
                foreach (var arg in (source as EditableNewArrayExpression).Expressions)
                {
                    yield return arg;
                }
            }
            else if (source is EditableNewExpression)
            {
                foreach (var arg in (source as EditableNewExpression).Arguments)
                {
                    yield return arg;
                }
            }
            else if (source is EditableTypeBinaryExpression)
            {
                yield return (source as EditableTypeBinaryExpression).Expression;
            }
            else if (source is EditableUnaryExpression)
            {
                yield return (source as EditableUnaryExpression).Operand;
            }
        }

        /// <summary>
        /// Post-order: for a binary a + b it yields a, b, then a + b. Each item passes through one
        /// nested iterator per tree level, so cost rises with depth.
        /// </summary>
        public static IEnumerable<EditableExpression> Nodes(this EditableExpression source)
        {
            foreach (var directNode in source.LinkNodes())
            {
                foreach (var innerDirectNode in directNode.Nodes())
                {
                    yield return innerDirectNode;
                }
            }
            yield return source;
        }
    }
}
