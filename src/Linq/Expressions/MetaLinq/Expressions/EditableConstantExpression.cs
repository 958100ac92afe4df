/*
 * Holds a constant's value in a form the data contract serializer can carry and rebuilds a
 * ConstantExpression from it.
 */
using System.Linq.Expressions;
using Quasaren.Core.Reflection;
using System.Runtime.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableConstantExpression : EditableExpression
    {
        private object m_value;

        [DataMember]
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }            

        public override ExpressionType NodeType
        {
            get
            {
                return ExpressionType.Constant;
            }

            // Assignments are ignored so the node type stays Constant whatever is set.
            set
            {
                
            }
        }

        public EditableConstantExpression()
        {
        }

        public EditableConstantExpression(object value)
        {
            this.Value = value;
        }        

        public EditableConstantExpression(ConstantExpression startConstEx)
        {
            this.Value = startConstEx.Value;
        }

        public override Expression ToExpression()
        {
            // The constant's type comes from the value's runtime type, with null giving object,
            // because the original expression's type is not kept.
            return Expression.Constant(this.Value);
        }
    }
}
