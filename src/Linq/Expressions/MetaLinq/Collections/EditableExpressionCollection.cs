/*
 * Converts between Expression nodes and their editable, serializable forms. Building from
 * expressions wraps each node with CreateEditableExpression. GetExpressions turns each item back
 * into an Expression by calling ToExpression, in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Quasaren.Core.Linq.Expressions.MetaLinq.Expressions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Collections
{
    [Serializable]
    public class EditableExpressionCollection : List<EditableExpression>
    {
        public EditableExpressionCollection() { }

        public EditableExpressionCollection(IEnumerable<EditableExpression> source) : base(source) { }

        public EditableExpressionCollection(IEnumerable<Expression> source)
        {
            foreach (Expression ex in source) Add(EditableExpression.CreateEditableExpression(ex));
        }

        public IEnumerable<Expression> GetExpressions()
        {
            // The result is lazy, and each enumeration rebuilds new Expression objects.
            foreach (EditableExpression editEx in this)
                yield return editEx.ToExpression();
        }

        public IEnumerable<ParameterExpression> GetParameterExpressions()
        {
            // Keeps only the items whose rebuilt node is a ParameterExpression, in list order.
            return GetExpressions().OfType<ParameterExpression>();
        }
    }
}
