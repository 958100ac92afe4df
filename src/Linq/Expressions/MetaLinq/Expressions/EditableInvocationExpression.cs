/*
 * A data-contract form of an InvocationExpression. The invoked expression and the arguments are
 * stored as editable nodes, and ToExpression rebuilds them with Expression.Invoke.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableInvocationExpression : EditableExpression
    {
        // The delegate or lambda invoked.
        [DataMember]
        public EditableExpression Expression { get; set; }

        [DataMember]
        public EditableExpressionCollection Arguments { get; set; }

        public override ExpressionType NodeType
        {
            get { return ExpressionType.Invoke; }
            // The setter ignores its value, so deserialized data cannot change the fixed node
            // kind.
            set { }
        }

        public EditableInvocationExpression()
        {
            // Expression stays null here and must be set before ToExpression, which dereferences
            // it.
            Arguments = new EditableExpressionCollection();
        }

        public EditableInvocationExpression(InvocationExpression invocEx)
            : base(invocEx.Type)
        {
            Expression = CreateEditableExpression(invocEx.Expression);
            Arguments = new EditableExpressionCollection(invocEx.Arguments);
        }

        public override Expression ToExpression()
        {
            // The full type name is needed because the Expression property hides the type's name
            // inside this class.
            return System.Linq.Expressions.Expression.Invoke(Expression.ToExpression(), Arguments.GetExpressions());
        }
    }
}
