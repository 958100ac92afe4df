/*
 * Abstract root of an editable, serializable mirror of LINQ expression trees. The KnownType and
 * XmlInclude lists let both DataContract serialization and XmlSerializer handle the concrete
 * subclasses through this base type. The node's Type is excluded from XML and travels as a string
 * through TypeName. CreateEditableExpression wraps an Expression in the matching Editable
 * subclass, and each subclass's ToExpression builds an Expression again.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;
using Quasaren.Core.Linq.Expressions.MetaLinq.Initializers;


namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    // Serializers only recognise derived types listed here. A concrete type that appears in
    // neither list cannot be serialized through a reference typed as EditableExpression.
    [KnownType(typeof(EditableConstantExpression))]
    [KnownType(typeof(EditableUnaryExpression))]
    [KnownType(typeof(EditableMethodCallExpression))]
    [KnownType(typeof(EditableMemberAssignment))]
    [KnownType(typeof(EditableMemberExpression))]
    [KnownType(typeof(EditableListInitExpression))]
    [KnownType(typeof(EditableExpressionCollection))]
    [KnownType(typeof(EditableNewExpression))]
    [KnownType(typeof(EditableParameterExpression))]
    [KnownType(typeof(EditableConditionalExpression))]
    [KnownType(typeof(EditableNewArrayExpression))]
    [KnownType(typeof(EditableTypeBinaryExpression))]
    [KnownType(typeof(EditableMemberInitExpression))]
    [KnownType(typeof(EditableInvocationExpression))]
    [KnownType(typeof(EditableBinaryExpression))]
    [KnownType(typeof(EditableLambdaExpression))]

    [XmlInclude(typeof(EditableConstantExpression))]
    [XmlInclude(typeof(EditableUnaryExpression))]
    [XmlInclude(typeof(EditableMethodCallExpression))]
    [XmlInclude(typeof(EditableMemberAssignment))]
    [XmlInclude(typeof(EditableMemberExpression))]
    [XmlInclude(typeof(EditableListInitExpression))]
    [XmlInclude(typeof(EditableExpressionCollection))]
    [XmlInclude(typeof(EditableNewExpression))]
    [XmlInclude(typeof(EditableParameterExpression))]
    [XmlInclude(typeof(EditableConditionalExpression))]
    [XmlInclude(typeof(EditableNewArrayExpression))]
    [XmlInclude(typeof(EditableTypeBinaryExpression))]
    [XmlInclude(typeof(EditableMemberInitExpression))]
    [XmlInclude(typeof(EditableInvocationExpression))]
    [XmlInclude(typeof(EditableBinaryExpression))]
    [XmlInclude(typeof(EditableLambdaExpression))]

    [DataContract()]
    public abstract class EditableExpression
    {
        // XmlSerializer needs a parameterless constructor. After that, Type is restored through
        // the TypeName setter.
        public EditableExpression() { }
        public EditableExpression(Type type) 
        {
            Type = type;
        }

        // Declared with a setter so that deserialization can write the node kind back; each
        // subclass decides how it stores it.
        [DataMember()]
        public abstract ExpressionType NodeType { get; set; }

        public abstract Expression ToExpression();

        [XmlIgnore()]
        public Type Type { get; set; }

        // The string form of Type used by serializers. ToSerializableForm and FromSerializableForm
        // must round-trip for Type to survive serialization.
        [DataMember()]
        public string TypeName
        {
            get { return (Type == null) ? null : Type.ToSerializableForm(); }
            set
            {
                // A null name leaves the current Type unchanged instead of clearing it.
                if (value != null)
                    Type = Type.FromSerializableForm(value);
            }
        }

        // The typed overloads take lambdas of zero to four arguments, so the compiler builds the
        // tree from lambda syntax. Each one rebuilds the lambda from its body and parameters and
        // wraps it in an EditableLambdaExpression.
        public static EditableExpression CreateEditableExpression<TResult>(Expression<Func<TResult>> ex)
        {
            LambdaExpression lambda = Expression.Lambda<Func<TResult>>(ex.Body, ex.Parameters);

            return new EditableLambdaExpression(lambda);
        }

        public static EditableExpression CreateEditableExpression<TArg0, TResult>(Expression<Func<TArg0, TResult>> ex)
        {
            LambdaExpression lambda = Expression.Lambda<Func<TArg0, TResult>>(ex.Body, ex.Parameters);

            return new EditableLambdaExpression(lambda);
        }

        public static EditableExpression CreateEditableExpression<TArg0, TArg1, TResult>(Expression<Func<TArg0, TArg1, TResult>> ex)
        {
            LambdaExpression lambda = Expression.Lambda<Func<TArg0, TArg1, TResult>>(ex.Body, ex.Parameters);

            return new EditableLambdaExpression(lambda);
        }

        public static EditableExpression CreateEditableExpression<TArg0, TArg1, TArg2, TResult>(Expression<Func<TArg0, TArg1, TArg2, TResult>> ex)
        {
            LambdaExpression lambda = Expression.Lambda<Func<TArg0, TArg1, TArg2, TResult>>(ex.Body, ex.Parameters);

            return new EditableLambdaExpression(lambda);
        }

        public static EditableExpression CreateEditableExpression<TArg0, TArg1, TArg2, TArg3, TResult>(Expression<Func<TArg0, TArg1, TArg2, TArg3, TResult>> ex)
        {
            LambdaExpression lambda = Expression.Lambda<Func<TArg0, TArg1, TArg2, TArg3, TResult>>(ex.Body, ex.Parameters);

            return new EditableLambdaExpression(lambda);
        }

        // Dispatches on the runtime node class. Any Expression<TDelegate> is a LambdaExpression,
        // so it reaches the lambda branch. For example, Expression.Add(a, b) is a BinaryExpression
        // and becomes an EditableBinaryExpression.
        public static EditableExpression CreateEditableExpression(Expression ex)
        {
            if (ex is ConstantExpression)
                return new EditableConstantExpression(ex as ConstantExpression);
            if (ex is BinaryExpression)
                return new EditableBinaryExpression(ex as BinaryExpression);
            if (ex is ConditionalExpression)
                return new EditableConditionalExpression(ex as ConditionalExpression);
            if (ex is InvocationExpression)
                return new EditableInvocationExpression(ex as InvocationExpression);
            if (ex is LambdaExpression)
                return new EditableLambdaExpression(ex as LambdaExpression);
            if (ex is ParameterExpression)
                return new EditableParameterExpression(ex as ParameterExpression);
            if (ex is ListInitExpression)
                return new EditableListInitExpression(ex as ListInitExpression);
            if (ex is MemberExpression)
                return new EditableMemberExpression(ex as MemberExpression);
            if (ex is MemberInitExpression)
                return new EditableMemberInitExpression(ex as MemberInitExpression);
            if (ex is MethodCallExpression)
                return new EditableMethodCallExpression(ex as MethodCallExpression);
            if (ex is NewArrayExpression)
                return new EditableNewArrayExpression(ex as NewArrayExpression);
            if (ex is NewExpression)
                return new EditableNewExpression(ex as NewExpression);
            if (ex is TypeBinaryExpression)
                return new EditableTypeBinaryExpression(ex as TypeBinaryExpression);
            if (ex is UnaryExpression)
                return new EditableUnaryExpression(ex as UnaryExpression);

            // Null input and any node class not tested above, such as a BlockExpression, give
            // null, so callers must handle a null result.
            return null;
        }
    }

}
