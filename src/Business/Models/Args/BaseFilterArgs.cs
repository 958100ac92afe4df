/*
 * Holds filter settings: a culture, a status with its operator, an activation date and two flags.
 * CultureID carries the culture by name for XML and data-contract serialization, while the
 * Culture, Status and ActivationValidationDate properties are excluded from XML. Clone gives a
 * shallow copy that can be adjusted without touching the source's fields.
 */
namespace Quasaren.Core.Business.Models.Args
{
	#region Using Directives

	using System;
	using System.Globalization;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	using Quasaren.Core.Business.Manager.Data.Linq;

	#endregion // Using Directives

	[Serializable, DataContract]
	public class BaseFilterArgs :
		BaseArgs,
		IDatabaseFilter,
		ICloneable
	{
		private CultureInfo _culture = null;
		private bool _nonExistantLocalInvariantOverride = false;

		/// <summary>
		/// Defaults to the local time at which the object is constructed, not the time a filter is
		/// applied.
		/// </summary>
		private DateTime? _activationValidationDate = DateTime.Now;
		[XmlIgnore]
		public DateTime? ActivationValidationDate
		{
			get { return _activationValidationDate; }
			set { _activationValidationDate = value; }
		}

		private bool _shouldThrowExceptionOnIncompleteMemberBinding = false;
		[DataMember, XmlAttribute]
		public bool ShouldThrowExceptionOnIncompleteMemberBinding
		{
			get { return _shouldThrowExceptionOnIncompleteMemberBinding; }
			set { _shouldThrowExceptionOnIncompleteMemberBinding = value; }
		}

		[DataMember, XmlAttribute]
		public string CultureID
		{
			get
			{
				// A null Culture and the invariant culture both yield an empty string, so the two
				// cannot be told apart by this value.
				if ( (this.Culture != null) )
				{
					return this.Culture.Name.Trim();
				}
				else return string.Empty;
			}
			set
			{
				if ( value != null )
				{
					// A name that is not a known culture makes the CultureInfo constructor throw.
					Culture = new CultureInfo( value.Trim() );
				}
				else
				{
					// Null becomes the invariant culture rather than null, so a null Culture
					// round-trips through CultureID as invariant.
					Culture = new CultureInfo( string.Empty );
				}
			}
		}

		[XmlIgnore]
		public CultureInfo Culture
		{
			get { return _culture; }
			set { _culture = value; }
		}

		[XmlAttribute]
		public bool NonExistantLocalInvariantOverride
		{
			get { return _nonExistantLocalInvariantOverride; }
			set { _nonExistantLocalInvariantOverride = value; }
		}

		#region Constructors

		/// <summary>
		/// Leaves Culture null and StatusOperator at its enum default.
		/// </summary>
		public BaseFilterArgs()
		{
		}

		public BaseFilterArgs( CultureInfo culture ) : this( culture, StatusOperator.And )
		{
		}

		public BaseFilterArgs( CultureInfo culture, StatusOperator statusOperator )
			: base()
		{
			this.Culture = culture;
			this.NonExistantLocalInvariantOverride = false;

			this.StatusOperator = statusOperator;
		}
		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// Shallow copy: the clone shares the same CultureInfo instance, while value fields are
			// copied.
			return this.MemberwiseClone();
		}

		#endregion

		private StatusType? _status = null;

		[XmlIgnore]
		public StatusType? Status
		{
			get { return _status; }
			set { _status = value; }
		}

		private bool _shouldShowOnlyDesactivated = false;
		public bool ShouldShowOnlyDesactivated
		{
			get { return _shouldShowOnlyDesactivated; }
			set { _shouldShowOnlyDesactivated = value; }
		}

		private StatusOperator _statusOperator;
		public StatusOperator StatusOperator
		{
			get { return _statusOperator; }
			set { _statusOperator = value; }
		}
	}
}
