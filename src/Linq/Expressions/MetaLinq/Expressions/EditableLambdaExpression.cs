using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Collections;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
	/// <summary>
	/// Serialisable form of a lambda; ToExpression builds a real LambdaExpression back from the
	/// body and parameters.
	/// </summary>
	[DataContract]
	public class EditableLambdaExpression : EditableExpression
	{
        #region Properties

        private EditableExpression _Body;
		[DataMember]
		public EditableExpression Body
		{
			get { return _Body; }
			set { _Body = value; }
		}

		private EditableExpressionCollection _Parameters;
		[DataMember]
		public EditableExpressionCollection Parameters
		{
			get { return _Parameters; }
			set { _Parameters = value; }
		}

        #endregion

        #region Operators
        /// <summary>
        /// The setter ignores assignments, so the node type is always Lambda, including after
        /// deserialisation.
        /// </summary>
        public override ExpressionType NodeType { get { return ExpressionType.Lambda; } set { } }
        #endregion

        #region Constructors

        public EditableLambdaExpression()
        {
            Parameters = new EditableExpressionCollection();
        }

        /// <summary>
        /// Needs a lambda expression that is not null; its delegate type is kept so that the
        /// rebuilt lambda has the same signature.
        /// </summary>
        public EditableLambdaExpression(LambdaExpression lambEx) : base(lambEx.Type)
        {
            Parameters = new EditableExpressionCollection();

            Body = CreateEditableExpression(lambEx.Body);
         
            foreach (ParameterExpression parm in lambEx.Parameters)
                Parameters.Add(CreateEditableExpression(parm));
        }
        #endregion

        #region Methods
        public override Expression ToExpression()
        {
            Expression body = Body.ToExpression();

            //cette liste va nous permettre d'extraire, si trouvé, le type d'une expression de type
            //ParameterExpression dans l'arborescence des noeuds de l'expression
            List<ParameterExpression> parameters = new List<ParameterExpression>(Parameters.GetParameterExpressions());

            //on récupère tous les noeuds de type ParameterExpression de l'expression
            //et on en construit une liste puis on recherche l'expression ayant le même nom
            //en y associant le même type. 
            IEnumerable<Expression> _parms = body.Nodes().Where(edX => edX is ParameterExpression);

            // Each parameter is swapped for the ParameterExpression instance the body actually
            // uses, matched by name and type, because Expression.Lambda binds parameters by
            // reference, not by name.
            for (int i = 0; i < parameters.Count; i++)
            {
                var _parmLink = from parm in _parms.Where(parm => (parm as ParameterExpression).Name == parameters[i].Name && (parm as ParameterExpression).Type == parameters[i].Type)
                          select parm as ParameterExpression;

                // Nothing is swapped when there is no match or several matches; the separately
                // created parameter is kept instead.
                if (_parmLink.Count() == 1)
                    parameters[i] = _parmLink.First();
            }

            return Expression.Lambda(Type, body, parameters);
        }
        #endregion
    }
}
