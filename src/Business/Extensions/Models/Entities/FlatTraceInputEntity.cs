namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    #region Using Directive
    using System;
    using System.Xml.Serialization;

    #endregion

    /// <summary>
    /// Serialized under an "Input" root. The parameters arrive already rendered as one string.
    /// </summary>
    [Serializable]
    [XmlRoot("Input")]
    public class FlatTraceInputEntity : BaseFlatTraceEntity
    {
        #region Constructors
        /// <summary>
        /// Va utilisé XmlSerializer dans le cas serializer cette entité.
        /// </summary>
        public FlatTraceInputEntity() { }

        public FlatTraceInputEntity(string context, DateTime time, string parameters)
            : base(context, time)
        {
            // Stored as given; null is not rejected.
            Parameters = parameters;
        }
        #endregion

        /// <summary>
        /// Type du traçage qui sera à afficher.
        /// </summary>
        public override string Title
        {
            get { return "Input Parameters"; }
        }

        [XmlElement]
        public String Parameters { get; set; }        
    }
}
