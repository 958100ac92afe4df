using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Quasaren.Core.Helper;

namespace Quasaren.Core.Business.Models.Entities
{
	/// <summary>
	/// An entity that is active from ActiveFrom to ActiveTo, both included (see ActivationHelper).
	/// </summary>
	[Serializable]
	[DataContract]
	public class BaseActivationEntity : BaseEntity, IActivable, IEquatable<BaseActivationEntity>
	{
		[XmlAttribute]
		[DataMember]
		public DateTime ActiveFrom { get; set; }

		[XmlAttribute]
		[DataMember]
		public DateTime ActiveTo { get; set; }

		/// <summary>
		/// Equal when both bounds are.
		/// </summary>
		public bool Equals ( BaseActivationEntity other )
		{
			return other != null && this.ActiveFrom == other.ActiveFrom && this.ActiveTo == other.ActiveTo;
		}
	}
}
