/*
 * Editable, serializable form of a TypeIs check: it holds the tested expression, passes the type
 * operand to the base as its Type, and ToExpression rebuilds an expression that tests whether the
 * value is of that type.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
	[DataContract]
	public class EditableTypeBinaryExpression : EditableExpression
	{
		EditableExpression _expression;

		[DataMember]
		public EditableExpression Expression
		{
			get { return this._expression; }
			set { this._expression = value; }
		}

		public override ExpressionType NodeType
		{
			get
			{
				return ExpressionType.TypeIs;
			}
			// The node type is fixed as TypeIs, so any value assigned is discarded.
			set { }
		}

		public EditableTypeBinaryExpression ()
		{
		}

		public EditableTypeBinaryExpression ( TypeBinaryExpression typeBinEx )
			: this( CreateEditableExpression( typeBinEx.Expression ) , typeBinEx.TypeOperand )
		{
		}

		public EditableTypeBinaryExpression ( EditableExpression expression , Type type )
			: base( type )
		{
			Expression = expression;
		}

		public override System.Linq.Expressions.Expression ToExpression ()
		{
			return System.Linq.Expressions.Expression.TypeIs( Expression.ToExpression() , this.Type );
		}
	}
}
