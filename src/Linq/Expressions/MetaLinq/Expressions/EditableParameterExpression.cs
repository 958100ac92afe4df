using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Expressions
{
    [DataContract]
    public class EditableParameterExpression : EditableExpression
    {
        static Dictionary<string, ParameterExpression> _usableParameters = new Dictionary<string, ParameterExpression>();

        #region Properties

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The setter ignores its value, so this node type is always Parameter.
        /// </summary>
        public override ExpressionType NodeType { get { return ExpressionType.Parameter; } set { } }

        #endregion

        #region Constructors

        public EditableParameterExpression() { }

        public EditableParameterExpression(ParameterExpression parmEx) : this(parmEx.Type, parmEx.Name) { }

        public EditableParameterExpression(Type type, string name)
            : base(type)
        {
            Name = name;
        }

        #endregion

        public static ParameterExpression CreateParameter(Type type, string name)
        {
            ParameterExpression result = null;

            // The newline separates the type and the name, so one name used with two types gives
            // two distinct keys.
            string key = type.AssemblyQualifiedName + Environment.NewLine + name;

            // The same type and name always give back the same ParameterExpression instance.
            // Expression trees match parameters by reference, so a lambda's parameter list and its
            // body rebuilt separately resolve to one object.
            // The shared dictionary is locked, so trees converted on several threads at once can't
            // corrupt it.
            lock (_usableParameters)
            {
                if (_usableParameters.ContainsKey(key))
                    result = _usableParameters[key];
                else
                {
                    result = Expression.Parameter(type, name);

                    _usableParameters.Add(key, result);
                }
            }

            return result;
        }

        public override Expression ToExpression()
        {
            return CreateParameter(this.Type, this.Name);
        }
    }
}
