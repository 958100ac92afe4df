/*
 * Mirrors a LINQ list-initializer expression such as new List<int> { 1, 2 } as a data-contract
 * object whose parts can be changed and serialized. ToExpression turns it back into a real
 * ListInitExpression.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using Quasaren.Core.Linq.Expressions.MetaLinq.Initializers;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
	[DataContract]
	public class EditableListInitExpression : EditableExpression
	{
		#region Properties
		[DataMember]
		public EditableExpression NewExpression { get; set; }

		[DataMember]
		public EditableElementInitCollection Initializers { get; set; }

		public override ExpressionType NodeType
		{
			get { return ExpressionType.ListInit; }
			// The node type is fixed, so any value assigned here is dropped.
			set { }
		}
		#endregion

		#region Constructors
		public EditableListInitExpression()
		{
			this.Initializers = new EditableElementInitCollection();
		}

		public EditableListInitExpression(ListInitExpression listInit)
			: this()
		{
			NewExpression = EditableExpression.CreateEditableExpression(listInit.NewExpression);
			foreach (ElementInit elementInit in listInit.Initializers)
			{
				this.Initializers.Add(new EditableElementInit(elementInit));
			}
		}

		public EditableListInitExpression(EditableExpression newEx, IEnumerable<EditableElementInit> initializers)
		{
			this.Initializers = new EditableElementInitCollection(initializers);
			NewExpression = newEx;
		}
		#endregion

		#region Methods
		public override Expression ToExpression()
		{
			// NewExpression must rebuild to a NewExpression: any other node becomes null through
			// the as cast, and Expression.ListInit then throws ArgumentNullException.
			return Expression.ListInit(NewExpression.ToExpression() as System.Linq.Expressions.NewExpression,
				this.Initializers.GetElementsInit().ToArray());
		}
		#endregion
	}
}
