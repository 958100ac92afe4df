/*
 * Entity base that adds a name, a description and a culture, serialized through XML attributes and
 * data contracts. The CultureInfo itself is ignored by XML and travels as its name through
 * CultureID, which rebuilds a CultureInfo whenever it is set.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Quasaren.Core.Business.Models.Entities;
using Quasaren.Core.Helper;
using System.Globalization;
using System.Runtime.Serialization;

namespace Quasaren.Core.Business.Models.Entities
{
	[Serializable]
	[DataContract]
	public class BaseGlobalizedEntity : BaseActivationEntity , IEquatable<BaseGlobalizedEntity>
	{
		#region Members

		CultureInfo _culture;
		string _name;
		string _description;

		#endregion

		#region Contructors

		public BaseGlobalizedEntity () : this ( CultureInfo.InvariantCulture )
		{ }

		public BaseGlobalizedEntity ( CultureInfo culture ) : this ( string.Empty , string.Empty , culture )
		{ }

		public BaseGlobalizedEntity ( string name , string description , CultureInfo culture )
		{
			this.Name = name;
			this.Description = description;
			this.Culture = culture;
		}

		#endregion

		#region Properties

		[XmlAttribute]
		[DataMember]
		public string CultureID
		{
			get
			{
				return this.Culture.Name;
			}
			set
			{
				// Surrounding spaces are trimmed before the lookup; a name the system does not
				// know makes the CultureInfo constructor throw, and a null value throws on Trim.
				this.Culture = new CultureInfo( value .Trim() );
			}
		}
		
		[XmlIgnore]
		public CultureInfo Culture 
		{
			get { return _culture; }
			set { _culture = value; }
		}

		[XmlAttribute]
		[DataMember]
		public virtual string Name 
		{
			get { return _name; }
			set { _name = value; }
		}

		[XmlAttribute]
		[DataMember]
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		

		#endregion

		#region METHODES
		public void CopyFrom ( BaseGlobalizedEntity other )
		{
			this.Name = other.Name;
			this.Description = other.Description;
			// Copying through CultureID builds a new CultureInfo from the other entity's culture
			// name instead of sharing its instance; members of the base classes are not copied.
			this.CultureID = other.CultureID;
		}

		public bool Equals ( BaseGlobalizedEntity other )
		{
			return this.Name.Equals( other.Name ) &&
				this.Description.Equals( other.Description ) &&
				this.CultureID.Equals( other.CultureID ) &&
				base.Equals( other );
		}
		#endregion
	}

}
