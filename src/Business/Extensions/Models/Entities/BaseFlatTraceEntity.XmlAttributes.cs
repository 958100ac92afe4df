namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    #region Using Directive
    using System.Xml.Serialization;
    #endregion

	/// <summary>
	/// Entité qui représente une trace entré dans la base de donnée.
    /// Les traces seront chargés à partir de cette classe dans l'interface.
	/// </summary>
    [XmlRoot("Trace")]
    [XmlInclude(typeof(FlatTraceInputEntity))]
    [XmlInclude(typeof(FlatTraceOutputEntity))]
	public abstract partial class BaseFlatTraceEntity
	{
	}
}
