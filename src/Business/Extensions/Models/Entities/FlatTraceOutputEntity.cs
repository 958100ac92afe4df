namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    #region Using Directive
    using System;
    using System.Xml.Serialization;

    #endregion

    /// <summary>
    /// Serialized under an "Output" root. The return value and output parameters are carried as
    /// preformatted strings, not objects.
    /// </summary>
    [Serializable]
    [XmlRoot("Output")]
    public class FlatTraceOutputEntity : BaseFlatTraceEntity
    {
        #region Constructors
        /// <summary>
        /// Va utilisé XmlSerializer dans le cas serializer cette entité.
        /// </summary>
        public FlatTraceOutputEntity() { }

        public FlatTraceOutputEntity(string context, DateTime time, string returnValue, string outputParams) 
            : base (context,time)
        {
            // Neither string is checked, so nulls are stored as given.
            ReturnValue = returnValue;
            OutputParams = outputParams;
        }
        #endregion

        [XmlElement]
        public String ReturnValue { get; set; }
        [XmlElement]
        public String OutputParams { get; set; }

        /// <summary>
        /// Type du traçage qui sera à afficher.
        /// </summary>
        public override string Title
        {
            get { return "Output"; }
        }

    }
}
