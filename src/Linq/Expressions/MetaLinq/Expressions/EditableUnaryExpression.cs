/*
 * Editable, data-contract form of a LINQ UnaryExpression. Building from a UnaryExpression converts
 * the operand through EditableExpression.CreateEditableExpression and copies the node type and
 * result type. ToExpression converts the operand back and rebuilds the node.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableUnaryExpression : EditableExpression
    {
        private EditableExpression _operand;
        private ExpressionType _nodeType;

        [DataMember]
        public EditableExpression Operand
        {
            get { return _operand; }
            set { _operand = value; }
        }

        public override ExpressionType NodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; }
        }

        public EditableUnaryExpression() { }

        public EditableUnaryExpression(ExpressionType nodeType, EditableExpression operand, Type type)
        {
            this.NodeType = nodeType;
            this.Operand = operand;
            this.Type = type;
        }

        public EditableUnaryExpression(UnaryExpression unEx) : this(unEx.NodeType, EditableExpression.CreateEditableExpression(unEx.Operand), unEx.Type)
        {
        }

        public override Expression ToExpression()
        {
            // UnaryPlus is built without the stored Type, so its result type comes from the
            // operand. Every other node type goes through MakeUnary with the stored Type, which
            // matters for conversions such as Convert to long.
            if(NodeType == ExpressionType.UnaryPlus)
                return Expression.UnaryPlus(this.Operand.ToExpression());

            return Expression.MakeUnary(this.NodeType, this.Operand.ToExpression(), this.Type);
        }
    }
}
