/*
 * Holds a serializable list of mail address entities and converts between it and a
 * semicolon-separated address string. ConvertStringToBaseMailAddressEntityList splits and trims
 * the text into entities. ToString joins the entities back with a semicolon after each one. Output
 * of ToString can be parsed again, because the trailing empty piece is dropped on conversion.
 */
using System;
using Quasaren.Core.Business.Models.Entities;
using System.Text;


namespace Quasaren.Core.Net.Mail.Models.Entities
{
	[Serializable]
	public class BaseMailAddressEntityList : BaseEntityList<BaseMailAddressEntity>
	{
		#region Constructors

		public BaseMailAddressEntityList() : base() { }

		public BaseMailAddressEntityList(System.Collections.Generic.IEnumerable<BaseMailAddressEntity> collection) : base(collection) { }

		#endregion

		#region Public Methods

		/// <summary>
		/// Splits on ';' and skips empty pieces, so "first; second;" yields two entries. A piece
		/// made only of spaces is not empty, so it is trimmed to "" and still added. A null address
		/// throws when Split is called.
		/// </summary>
		public static BaseMailAddressEntityList ConvertStringToBaseMailAddressEntityList(string address)
		{
			BaseMailAddressEntityList list = new BaseMailAddressEntityList();
			string[] addresses = address.Split(';');
			if (addresses.Length > 0)
			{
				foreach (string add in addresses)
				{
					if (!String.IsNullOrEmpty(add))
					{
						list.Add(new BaseMailAddressEntity(add.Trim()));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Writes each non-empty FullAddress followed by ';', so the result ends with a semicolon;
		/// an empty list gives an empty string.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (BaseMailAddressEntity entity in this)
			{
				if (!String.IsNullOrEmpty(entity.FullAddress))
				{
					sb.AppendFormat("{0};", entity.FullAddress);
				}
			}
			return sb.ToString();
		}

		#endregion
	}
}
