using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    /// <summary>
    /// <para dir="rtl">یک گره اپراتوری را توصیف می کند.</para>
    /// Represents a Serializable binary operation.
    /// </summary>
    /// <example>
    /// <para dir="rtl">مثال زیر تکنیک امکان استفاده از عبارت های اپراتوری را در لینک ارائه می شود:</para>
    /// The following example shows how for using operator expressions in LINQ:
    /// 
    /// <code>
    /// public IEditableExpression&lt;Func&lt;int, bool&gt;&gt; GetTest()
    /// {
    ///    InternalArrayList&lt;ParameterExpression&gt; parameters =
    ///        new InternalArrayList&lt;ParameterExpression&gt;();
    ///
    ///    parameters.Add(Expression.Parameter(typeof(int), "x"));
    ///
    ///    Expression body = Expression.GreaterThan(parameters[0], Expression.Constant(5));
    ///
    ///    return new EditableLambdaExpression&lt;Func&lt;int, bool&gt;&gt;(parameters, body);
    /// }
    /// </code>
    /// </example>
    [DataContract]
    public class EditableBinaryExpression : EditableExpression
    {
        /// <summary>
        /// Both operands must be set before ToExpression runs, or that call fails with a null
        /// reference.
        /// </summary>
        private EditableExpression _left;
        private EditableExpression _right;
        /// <summary>
        /// Not marked DataMember, so the operator kind is not part of the data contract unless the
        /// base class carries it.
        /// </summary>
        private ExpressionType _nodeType;

        /// <summary>
        /// <para dir="rtl">عملوند چپ باینری</para>
        /// Gets or sets the left operand of the binary operation.
        /// </summary>
        [DataMember]
        public EditableExpression Left
        {
            get { return this._left; }
            set { this._left = value; }
        }

        /// <summary>
        /// <para dir="rtl">عملوند راست اپراتور باینری</para>
        /// Gets or sets the right operand of the binary operation.
        /// </summary>
        [DataMember]
        public EditableExpression Right
        {
            get { return this._right; }
            set { this._right = value; }
        }

        /// <summary>
        /// <para dir="rtl">نوع گره عبارت اجرایی امکان پذیر (نوع اپراتوری) حاضر را برمی گرداند.</para>
        /// Returns the node type of this executable expression.
        /// </summary>
        /// <value>The node type of this executable expression.</value>
        public override ExpressionType NodeType
        {
            // Any ExpressionType can be stored; whether it is binary is checked only when
            // MakeBinary runs.
            get { return this._nodeType; }
        	set { this._nodeType = value; }
        }
        
		/// <summary>
        /// Reserved.
        /// </summary>
        public EditableBinaryExpression()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EditableBinaryExpression"/> class.
        /// </summary>
        public EditableBinaryExpression(BinaryExpression binex)
            : base(binex.Type)
        {
            // Converts each operand subtree recursively, so the whole tree becomes editable.
            this.Left = EditableExpression.CreateEditableExpression(binex.Left);
            this.Right = EditableExpression.CreateEditableExpression(binex.Right);
            this.NodeType = binex.NodeType;
        }

        /// <summary>
        /// <para dir="rtl">تبدیل به یک عبارت ایستا - غیر قابل ویرایش می کند.</para>
        /// Converts the current instance into a static expression (non editable).
        /// </summary>
        public override Expression ToExpression()
        {
            // Rebuilds with default operator resolution; a custom Method or Conversion on the
            // original BinaryExpression is not kept. For example, x > 5 comes back as
            // GreaterThan(x, 5).
            return Expression.MakeBinary(NodeType, Left.ToExpression(), Right.ToExpression());
        }
    }
}
