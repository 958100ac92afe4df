/*
 * Editable, serializable form of a member list binding, where a member is initialized by adding
 * elements to a collection. It converts each ElementInit of a MemberListBinding to an
 * EditableElementInit in the same order, and ToMemberBinding rebuilds the binding with
 * Expression.ListBind.
 */
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using System.Runtime.Serialization;
using System.Linq.Expressions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Initializers
{
	[DataContract]
	public class EditableMemberListBinding : EditableMemberBinding
	{
		EditableElementInitCollection _initializers;

		[DataMember]
		public EditableElementInitCollection Initializers
		{
			get { return _initializers; }
			set { _initializers = value; }
		}

		public override MemberBindingType BindingType
		{
			get
			{
				return MemberBindingType.ListBinding;
			}
			// The binding type is fixed as a list binding, so any value assigned is discarded.
			set { }
		}

		public EditableMemberListBinding ()
		{
			this.Initializers = new EditableElementInitCollection();
		}

		public EditableMemberListBinding ( MemberListBinding member )
			: base( member.BindingType , member.Member )
		{
			Initializers = new EditableElementInitCollection();

			foreach ( ElementInit init in member.Initializers )
				Initializers.Add( new EditableElementInit( init ) );
		}

		public override MemberBinding ToMemberBinding ()
		{
			return Expression.ListBind( Member , Initializers.GetElementsInit() );
		}
	}
}
