/*
 * Represents a LINQ member access (a field or property read) in a data-contract form that can be
 * serialized and later turned back into an expression tree. The MemberInfo itself is ignored by
 * XML serialization and travels as the string in MemberName, which is produced by the
 * ToSerializableForm extension and read back by FromSerializableForm. The target object is held as
 * another EditableExpression, so nested accesses form a chain of editable nodes. ToExpression
 * rebuilds the target first and then wraps it in a member access.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using System.Reflection;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableMemberExpression
        : EditableExpression
    {
        MemberInfo member;

        [XmlIgnore]
        public MemberInfo Member
        {
            get { return member; }
            set { member = value; }
        }

        EditableExpression expression;

        [DataMember]
        public EditableExpression Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        [DataMember]
        public string MemberName 
        { 
            get
            {
                return Member.ToSerializableForm();
            }
            set
            {
                // FromSerializableForm is called through the current Member, which may still be
                // null during deserialization; as an extension method the call does not need an
                // instance.
                Member = Member.FromSerializableForm(value);
            }
        }

        
        public override ExpressionType NodeType
        {
            get
            {
                return ExpressionType.MemberAccess;
            }
            // The setter ignores its value, so NodeType always reports MemberAccess, even if a
            // serializer assigns something else.
            set { }
        }
        
        public EditableMemberExpression() { }

        /// <summary>
        /// A raw target expression is first wrapped by CreateEditableExpression, then the
        /// editable-target constructor does the assignment.
        /// </summary>
        public EditableMemberExpression(Expression rawEx, MemberInfo member)
            : this(EditableExpression.CreateEditableExpression(rawEx), member)
        {
        }
        
        public EditableMemberExpression(EditableExpression editEx, MemberInfo member)
        {
            Member = member;
            Expression = editEx;
        }

        /// <summary>
        /// Takes both target and member from an existing MemberExpression, so a tree can be
        /// converted to this form and rebuilt by ToExpression.
        /// </summary>
        public EditableMemberExpression(MemberExpression membEx)
            : this(EditableExpression.CreateEditableExpression(membEx.Expression), membEx.Member)
        {
        }

        /// <summary>
        /// The target is converted to Member.DeclaringType first, so an instance typed as a base or
        /// interface can still access the member. A static member has no target and is accessed
        /// without one.
        /// </summary>
        public override Expression ToExpression()
        {
            Expression target = null;
            if (Expression != null)
                target = System.Linq.Expressions.Expression.Convert(Expression.ToExpression(), Member.DeclaringType);

            return System.Linq.Expressions.Expression.MakeMemberAccess(target, Member);
        }
    }
}
