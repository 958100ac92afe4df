using System;
using System.Linq.Expressions;
using System.Reflection;

using Quasaren.Core.Business.Validation.Validater;

namespace Quasaren.Core.Business.Validation.Attribute
{
    /// <summary>
    /// Validierung: Kommazahl liegt im angegebenen Bereich
    /// </summary>
    public class ValidationDoubleIsInRangeAttribute : ValidationBaseAttribute
    {
        #region Member
        private double _min;
        private double _max;
        #endregion

        #region construction
        /// <summary>
        /// standardkonstruktor
        /// </summary>
        public ValidationDoubleIsInRangeAttribute()
        {
            // Defaults to the full double range, so a rule without an explicit Min or Max accepts
            // every finite value.
            this.Min = double.MinValue;
            this.Max = double.MaxValue;
        }
        /// <summary>
        /// konstruktor mit tyob der resourcen verwaltung un zugehörigen resource maanger key
        /// </summary>
        /// <param name="messageResourceManagerProvider">typ mit resource manager</param>
        /// <param name="messageResourceKey">schlüssel für resource manager</param>
        public ValidationDoubleIsInRangeAttribute(Type messageResourceManagerProvider, string messageResourceKey)
            : base(messageResourceManagerProvider, messageResourceKey)
        {
            // Same full-range default as the parameterless constructor.
            this.Min = double.MinValue;
            this.Max = double.MaxValue;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Untergrenze des erlaubten Bereich (inklusiv)
        /// </summary>
        public double Min { get => _min; set => _min = value; }
        /// <summary>
        /// Obergrenze des erlaubten Bereich (inklusiv)
        /// </summary>
        public double Max { get => _max; set => _max = value; }
        #endregion

        #region implementation
        public override IValidation<object> CreateValidater(PropertyInfo property)
        {
            // The accessor is compiled again each time this expression runs, not once. The
            // unboxing cast requires the property value to be a boxed double; an int, a float or
            // null throws here.
            Expression<Func<object, double>> vaDoubleExpression = x => (double)CreateVariableAccessor(property).Compile()(x);

            // Min and Max are passed by value, so changing them after this call does not affect
            // the created validator.
            return InitializeValidator(new ValidationIsInRange<object, double>(vaDoubleExpression, Min, Max), property);
        }
        #endregion
    }
}
