/*
 * Serializable, editable mirror of a LINQ conditional expression (test, value if true, value if
 * false). It can be built from a ConditionalExpression, converting each of the three parts
 * recursively through CreateEditableExpression, or from editable parts directly, and ToExpression
 * rebuilds a real expression from the three parts.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
	[DataContract]
	public class EditableConditionalExpression : EditableExpression
	{
		EditableExpression _test;
		EditableExpression _ifTrue;
		EditableExpression _ifFalse;
		ExpressionType _nodeType;

		[DataMember]
		public EditableExpression Test
		{
			get { return _test; }
			set { _test = value; }
		}

		[DataMember]
		public EditableExpression IfTrue
		{
			get { return _ifTrue; }
			set { _ifTrue = value; }
		}

		[DataMember]
		public EditableExpression IfFalse
		{
			get { return _ifFalse; }
			set { _ifFalse = value; }
		}

		public override ExpressionType NodeType
		{
			get { return _nodeType; }
			set { _nodeType = value; }
		}

		public EditableConditionalExpression ()
		{
		}

		public EditableConditionalExpression ( ConditionalExpression condEx )
		{
			this.NodeType = condEx.NodeType;
			this.Test = CreateEditableExpression( condEx.Test );
			this.IfTrue = CreateEditableExpression( condEx.IfTrue );
			this.IfFalse = CreateEditableExpression( condEx.IfFalse );
		}

		public EditableConditionalExpression ( ExpressionType nodeType , EditableExpression test , EditableExpression ifTrue , EditableExpression ifFalse )
		{
			this.NodeType = nodeType;
			this.Test = test;
			this.IfTrue = ifTrue;
			this.IfFalse = ifFalse;
		}

		public override System.Linq.Expressions.Expression ToExpression ()
		{
			// NodeType is not used here; Expression.Condition needs all three parts set, a boolean
			// test and branches of the same type, and throws otherwise.
			return System.Linq.Expressions.Expression.Condition( Test.ToExpression() , IfTrue.ToExpression() , IfFalse.ToExpression() );
		}
	}
}
