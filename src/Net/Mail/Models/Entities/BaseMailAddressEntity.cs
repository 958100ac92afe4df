using System;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Net.Mail.Models.Entities
{
	/// <summary>
	/// A mail address as its caller wrote it ("a@example.org" or "Ann &lt;a@example.org&gt;"),
	/// and the name to show for it.
	/// </summary>
	[Serializable]
	public class BaseMailAddressEntity : BaseEntity
	{
		#region Constructors
		public BaseMailAddressEntity() { }

		public BaseMailAddressEntity(string fullAddress)
		{
			FullAddress = fullAddress;
		}
		#endregion

		#region Properties
		public string FullAddress { get; set; }

		public string DisplayName { get; set; }
		#endregion
	}
}
