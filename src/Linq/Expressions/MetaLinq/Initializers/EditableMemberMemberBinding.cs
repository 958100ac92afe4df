/*
 * Editable form of a LINQ MemberMemberBinding, which initializes members of a nested member, as in
 * new A { B = { C = 1 } }. The nested bindings are held in an EditableMemberBindingCollection and
 * turned back into MemberBindings by GetMemberBindings when ToMemberBinding calls
 * Expression.MemberBind.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Initializers
{
    [DataContract]
    public class EditableMemberMemberBinding : EditableMemberBinding
    {
        private EditableMemberBindingCollection _bindings;

        [DataMember]
        public EditableMemberBindingCollection Bindings
        {
            get { return _bindings; }
            set { _bindings = value; }
        }

        public override MemberBindingType BindingType
        {
            get { return MemberBindingType.MemberBinding; }
            // Writes are ignored, so BindingType always reads MemberBinding.
            set { ; }
        }

        public EditableMemberMemberBinding() { }

        public EditableMemberMemberBinding(MemberMemberBinding member)
            : base(member.BindingType, member.Member)
        {
            this.Bindings = new EditableMemberBindingCollection(member.Bindings);
        }


        public override MemberBinding ToMemberBinding()
        {
            return Expression.MemberBind(this.Member, Bindings.GetMemberBindings());
        }
    }
}
