/*
 * Holds one element of a collection initializer (an Add method and its arguments) in a form that
 * data contract serialization can carry, and turns it back into an ElementInit. The ElementInit
 * constructor copies an expression in. The parameterless constructor is there for the serializer.
 * ToElementInit rebuilds the expression from AddMethod and the expressions held in Arguments.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Initializers
{
    [DataContract]
    public class EditableElementInit
    {
        // The collection's Add method, carried as a string like a method call's.
        [XmlIgnore]
        public MethodInfo AddMethod { get; set; }

        [DataMember]
        public string AddMethodName
        {
            get { return AddMethod.ToSerializableForm(); }
            set { AddMethod = AddMethod.FromSerializableForm(value); }
        }

        [DataMember]
        public EditableExpressionCollection Arguments { get; set; }

        public EditableElementInit()
        {
            Arguments = new EditableExpressionCollection();
        }

        public EditableElementInit(ElementInit elementInit)
        {
            AddMethod = elementInit.AddMethod;
            Arguments = new EditableExpressionCollection(elementInit.Arguments);
        }

        public ElementInit ToElementInit()
        {
            // Expression.ElementInit throws when the arguments don't fit AddMethod's parameters,
            // so AddMethod and Arguments must be restored together before this is called.
            return Expression.ElementInit(AddMethod, Arguments.GetExpressions());
        }
    }
}
