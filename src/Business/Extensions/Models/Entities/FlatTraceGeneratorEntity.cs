/*
 * Describes a generator entry in a flat trace, serialized under a Generator element with the
 * generator name as an XML attribute; the context and time are kept by the base constructor.
 */
using System;
using System.Xml.Serialization;


namespace Quasaren.Core.Business.Extensions.Models.Entities
{
	[XmlRoot("Generator")]
	[Serializable]
	public class FlatTraceGeneratorEntity : BaseFlatTraceEntity
	{
		#region Private Fields

		private string _generatorName;

		#endregion

		#region Public Properties

		/// <summary>
		/// The title is fixed and has no setter, so every instance reports the same label.
		/// </summary>
		public override string Title
		{
			get { return "Generator"; }
		}

		[XmlAttribute]
		public string GeneratorName
		{
			get { return _generatorName; }
			set { _generatorName = value; }
		}

		#endregion

		#region Constructor

		public FlatTraceGeneratorEntity()
		{ }

		public FlatTraceGeneratorEntity(string context, DateTime time, string name)
			: base(context, time)
		{
			GeneratorName = name;
		}

		#endregion
	}
}
