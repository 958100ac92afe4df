using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    /// <summary>
    /// This entity contains method outputs
    /// </summary>
    [System.Serializable]
    public class TraceOutputEntity : BaseTraceEntity
    {
        /// <summary>
        /// Holds a method's return value and output parameters as strings that are already
        /// formatted. Both are serialized as XML elements.
        /// </summary>
        string returnValue;
        string outputParams;
        /// <summary>
        /// Constructor
        /// </summary>
        public TraceOutputEntity()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="time"></param>
        /// <param name="returnValue"></param>
        /// <param name="outputParams"></param>
        public TraceOutputEntity(System.DateTime time, string returnValue, string outputParams) :
            base(time)
        {
            // This overload gives the base class only the time; the context is not set.
            this.ReturnValue = returnValue;
            this.OutputParams = outputParams;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="time"></param>
        /// <param name="context"></param>
        /// <param name="returnValue"></param>
        /// <param name="outputParams"></param>
        public TraceOutputEntity(System.DateTime time, string context, string returnValue, string outputParams) :
            base(time, context)
        {
            // This overload also passes the trace context to the base class, together with the
            // time.
            this.ReturnValue = returnValue;
            this.OutputParams = outputParams;
        }

        /// <summary>
        /// method's Return value
        /// </summary>
        [XmlElement()]
        public string ReturnValue
        {
            get { return returnValue; }
            set { returnValue = value; }
        }

        /// <summary>
        /// Method's Output parameters
        /// </summary>
        [XmlElement()]
        public string OutputParams
        {
            get { return outputParams; }
            set { outputParams = value; }
        }
    }
}
