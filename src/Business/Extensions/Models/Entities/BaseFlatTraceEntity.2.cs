namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    #region Using Directive
    using System;
    using System.Xml.Serialization;
    using Quasaren.Core.Business.Extensions.Models.Entities;
    using Quasaren.Core.Business.Extensions.Abstracts.Services;
    #endregion

	/// <summary>
	/// Entité qui représente une trace entré dans la base de donnée.
    /// Les traces seront chargés à partir de cette classe dans l'interface.
	/// </summary>
	[Serializable]
    [XmlRoot("Trace")]
    [XmlInclude(typeof(FlatTraceInputEntity))]
    [XmlInclude(typeof(FlatTraceOutputEntity))]
	public abstract class BaseFlatTraceEntity : BaseTraceEntity
	{
		#region Constructors
		/// <summary>
		/// Va utilisé XmlSerializer dans le cas serializer cette entité.
		/// </summary>
		public BaseFlatTraceEntity(){ }

        public BaseFlatTraceEntity(string context, DateTime time)
        {
            Context = context;
            Time = time;
        }
		#endregion

		/// <summary>
		/// Type du traçage qui sera à afficher.
		/// </summary>
		public abstract String Title { get; }
	}
}
