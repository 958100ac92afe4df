/*
 * Captures a NewExpression as editable, serializable parts, namely constructor, argument
 * expressions, member list and result type, and rebuilds it with Expression.New. The
 * ConstructorInfo itself is not serialized; ConstructorName carries it as a string in both
 * directions. Rebuilding uses the constructor with its arguments and, when present, its members;
 * without a constructor it falls back to creating the stored type with no arguments.
 */
using System;
using System.Collections.Generic;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using System.Linq.Expressions;
using System.Reflection;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;
using System.Runtime.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableNewExpression : EditableExpression
    {
        private ConstructorInfo m_constructor;

        private EditableExpressionCollection m_arguments;

        private EditableMemberInfoCollection m_members;

        /// <summary>
        /// XmlIgnore and the lack of DataMember keep both the XML and the data contract serializers
        /// off this reflection object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ConstructorInfo Constructor
        {
            get
            {
                return m_constructor;
            }
            set
            {
                m_constructor = value;
            }
        }

        [DataMember]
        public EditableExpressionCollection Arguments
        {
            get
            {
                return m_arguments;
            }
            set
            {
                m_arguments = value;
            }
        }

        [DataMember]
        public EditableMemberInfoCollection Members
        {
            get
            {
                return m_members;
            }
            set
            {
                m_members = value;
            }
        }

        /// <summary>
        /// Serialization passes the constructor through this string: the getter converts
        /// Constructor into it and the setter converts it back.
        /// </summary>
        [DataMember]
        public string ConstructorName
        {
            get
            {
                return Constructor.ToSerializableForm();
            }
            set
            {
                Constructor = Constructor.FromSerializableForm(value);
            }
        }

        public override ExpressionType NodeType
        {
            get
            {
                return ExpressionType.New;
            }

            set
            {
                // No-op; should remain ExpressionType.New
            }
        }

        public EditableNewExpression()
        {
        }

        public EditableNewExpression(NewExpression newEx)
            : this(newEx.Constructor, new EditableExpressionCollection(newEx.Arguments), newEx.Members, newEx.Type)
        {
        }

        public EditableNewExpression(ConstructorInfo constructor, IEnumerable<EditableExpression> arguments, IEnumerable<MemberInfo> members, Type type)
            : this(constructor, new EditableExpressionCollection(arguments), members, type)
        {
        }

        /// <summary>
        /// The base constructor stores type, which becomes the Type used when no constructor is
        /// set.
        /// </summary>
        public EditableNewExpression(ConstructorInfo constructor, EditableExpressionCollection arguments, IEnumerable<MemberInfo> members, Type type)
            : base(type)
        {            
            Arguments = arguments;
            Constructor = constructor;
            // Wrapping members in a collection gives ToExpression a Count to decide whether to
            // pass them.
            Members = new EditableMemberInfoCollection(members);
        }

        public override Expression ToExpression()
        {
            if (Constructor != null)
            {
                // Members are given only for the creations that had them (anonymous types);
                // Expression.New refuses an empty member list beside arguments.
                return Members.Count > 0
                    ? Expression.New(Constructor, Arguments.GetExpressions(), Members.GetMembers())
                    : Expression.New(Constructor, Arguments.GetExpressions());
            }
            else
            {
                // Expression.New(Type) needs a value type or a type with a parameterless
                // constructor and throws ArgumentException otherwise.
                return Expression.New(this.Type);
            }
        }
    }
}
