/*
 * A data-contract form of a MethodCallExpression. The target method travels as a string through
 * MethodName, and the instance and arguments travel as editable nodes. ToExpression rebuilds the
 * call with Expression.Call.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableMethodCallExpression : EditableExpression
    {
        [XmlIgnore]
        public MethodInfo Method { get; set; }

        // The method travels as a string, rebuilt from it on deserialization.
        [DataMember]
        public string MethodName
        {
            get { return Method.ToSerializableForm(); }
            // FromSerializableForm is called as an extension method, so it still runs while Method
            // is null, as it is on a freshly deserialized object.
            set { Method = Method.FromSerializableForm(value); }
        }

        // Null for a static method.
        [DataMember]
        public EditableExpression Object { get; set; }

        [DataMember]
        public EditableExpressionCollection Arguments { get; set; }

        public override ExpressionType NodeType
        {
            get { return ExpressionType.Call; }
            set { }
        }

        public EditableMethodCallExpression()
        {
            // Method and Object stay null here.
            Arguments = new EditableExpressionCollection();
        }

        public EditableMethodCallExpression(MethodCallExpression callEx)
            : base(callEx.Type)
        {
            Method = callEx.Method;
            Object = CreateEditableExpression(callEx.Object);
            Arguments = new EditableExpressionCollection(callEx.Arguments);
        }

        public override Expression ToExpression()
        {
            // A null Object builds a static call. Expression.Call throws if that does not fit the
            // method being instance or static.
            return Expression.Call(Object == null ? null : Object.ToExpression(), Method, Arguments.GetExpressions());
        }
    }
}
