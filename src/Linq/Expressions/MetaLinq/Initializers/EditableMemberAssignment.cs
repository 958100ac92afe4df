/*
 * Editable form of a LINQ MemberAssignment, which binds one member to a value expression in an
 * object initializer. The base keeps the binding type and member. The value expression is
 * converted to an editable one on construction and back again in ToMemberBinding, which calls
 * Expression.Bind.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Expressions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Initializers
{
    [DataContract]
    public class EditableMemberAssignment : EditableMemberBinding
    {
        private EditableExpression _expression;

        [DataMember]
        public EditableExpression Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        public override MemberBindingType BindingType
        {
            get
            {
                return MemberBindingType.Assignment;
            }
            // The setter ignores any value, so the binding type stays Assignment whatever a caller
            // or deserializer writes.
            set
            {
                ;
            }
        }

        public EditableMemberAssignment() { }

        public EditableMemberAssignment(MemberAssignment member)
            : base(member.BindingType, member.Member)
        {
            this.Expression = EditableExpression.CreateEditableExpression(member.Expression);
        }

        public override MemberBinding ToMemberBinding()
        {
            return System.Linq.Expressions.Expression.Bind(this.Member, this.Expression.ToExpression());
        }
    }
}
