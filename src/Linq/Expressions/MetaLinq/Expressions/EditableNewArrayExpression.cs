/*
 * Mirrors a LINQ NewArrayExpression in a form that can be edited and serialized as a data
 * contract, then rebuilt by ToExpression. Building from a NewArrayExpression wraps its expressions
 * in an EditableExpressionCollection and keeps the node type and array type. ToExpression turns
 * the collection back with GetExpressions and creates the array from the element type of Type.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using System;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableNewArrayExpression : EditableExpression
    {
        private ExpressionType _nodeType;
        private EditableExpressionCollection _expressions;

        [DataMember]
        public EditableExpressionCollection Expressions
        {
            get { return _expressions; }
            set { _expressions = value; }
        }

        public override ExpressionType NodeType
        {
            get { return _nodeType; }
            set
            {
                // Only the two array node types are kept. The constructors set NodeType through
                // this check, so a wrong node type throws at construction.
                if (value == ExpressionType.NewArrayInit || value == ExpressionType.NewArrayBounds)
                    _nodeType = value;
                else
                    throw new InvalidOperationException("NodeType for NewArrayExpression must be ExpressionType.NewArrayInit or ExpressionType.NewArrayBounds");
            }
        }

        public EditableNewArrayExpression()
        {
            this.Expressions = new EditableExpressionCollection();
        }
        public EditableNewArrayExpression(NewArrayExpression newEx)
            : this(new EditableExpressionCollection(newEx.Expressions), newEx.NodeType, newEx.Type)
        {
        }

        public EditableNewArrayExpression(IEnumerable<EditableExpression> expressions, ExpressionType nodeType, Type type)
            : this(new EditableExpressionCollection(expressions), nodeType, type)
        {
        }

        public EditableNewArrayExpression(EditableExpressionCollection expressions, ExpressionType nodeType, Type type)
            : base(type)
        {
            this.Expressions = expressions;
            this.NodeType = nodeType;
        }

        public override Expression ToExpression()
        {
            // Type must be an array type here. With Type int[] and one expression 3,
            // NewArrayBounds gives new int[3] and NewArrayInit gives new int[] { 3 }.
            if(NodeType == ExpressionType.NewArrayBounds)
                return System.Linq.Expressions.Expression.NewArrayBounds(this.Type.GetElementType(), Expressions.GetExpressions());
            if (NodeType == ExpressionType.NewArrayInit)
                return System.Linq.Expressions.Expression.NewArrayInit(this.Type.GetElementType(), Expressions.GetExpressions());
            // Reached when NodeType was never set, as after the parameterless constructor.
            throw new InvalidOperationException("NodeType for NewArrayExpression must be ExpressionType.NewArrayInit or ExpressionType.NewArrayBounds");
        }
    }
}
