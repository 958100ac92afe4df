/*
 * A data-contract form of a MemberInitExpression, holding the editable constructor call and its
 * member bindings. ToExpression rebuilds both and joins them with Expression.MemberInit.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableMemberInitExpression : EditableExpression
    {
        [DataMember]
        public EditableNewExpression NewExpression { get; set; }

        [DataMember]
        public EditableMemberBindingCollection Bindings { get; set; }

        public override ExpressionType NodeType
        {
            get { return ExpressionType.MemberInit; }
            // The setter ignores its value, so deserialized data cannot change the node kind.
            set { }
        }

        public EditableMemberInitExpression()
        {
            // NewExpression stays null here and must be set before ToExpression.
            Bindings = new EditableMemberBindingCollection();
        }

        public EditableMemberInitExpression(MemberInitExpression membInit)
            : base(membInit.Type)
        {
            NewExpression = new EditableNewExpression(membInit.NewExpression);
            Bindings = new EditableMemberBindingCollection(membInit.Bindings);
        }

        public override Expression ToExpression()
        {
            // The cast is needed because ToExpression is typed as Expression. It throws
            // InvalidCastException if the rebuilt node is not a NewExpression.
            return Expression.MemberInit((NewExpression)NewExpression.ToExpression(), Bindings.GetMemberBindings());
        }
    }
}
