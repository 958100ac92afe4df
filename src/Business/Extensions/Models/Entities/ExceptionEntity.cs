/*
 * Describes one caught exception together with where, when and for whom it happened, shaped for
 * XmlSerializer: short context values are written as attributes of the element, and longer text
 * such as class, parameters and error details as child elements. Every value is held as text or a
 * nullable number, and the live Exception object is kept out of the XML.
 */
namespace Quasaren.Core.Business.Extensions.Models.Entities
{
	#region Namespaces
	using System;
	using System.Xml.Serialization;
	#endregion

    [Serializable]
	public class ExceptionEntity
	{
		#region Constructor
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to rebuild an instance when
		/// reading.
		/// </summary>
		public ExceptionEntity() { }
		#endregion

		#region Properties
		[XmlAttribute]
		public string Time { get; set; }

		[XmlAttribute]
		public string Prefix { get; set; }

		[XmlAttribute]
		public string Guid { get; set; }

		[XmlAttribute]
		public string IpClient { get; set; }

		[XmlAttribute]
		public string Context { get; set; }

		[XmlAttribute]
		public string UserName { get; set; }

		[XmlAttribute]
		public string UserId { get; set; }

		[XmlAttribute]
		public string MachineName { get; set; }

        [XmlAttribute]
        public string ServerName { get; set; }

        [XmlAttribute]
        public string ListeningUrl { get; set; }

		[XmlAttribute]
		public string ApplicationName { get; set; }

		[XmlAttribute]
		public string Processus { get; set; }

		[XmlAttribute]
		public string ThreadIdentity { get; set; }

		[XmlAttribute]
        public string LogicalOperationStack { get; set; }

        [XmlAttribute]
        public string SourceFile { get; set; }

        [XmlAttribute]
        public string SourceLine { get; set; }

        [XmlAttribute]
		public string MethodName { get; set; }

		/// <summary>
		/// Kept in memory only: XmlIgnore leaves it out of the XML, so an instance read back from
		/// XML has it null.
		/// </summary>
		[XmlIgnore]
		public Exception Exception { get; set; }

		#region Informations methods and class
		[XmlElement]
		public string Class { get; set; }

        [XmlElement]
        public string AssemblyVersion { get; set; }

        [XmlElement]
        public string AssemblyFileVersion { get; set; }

        [XmlElement]
        public string CommitHead { get; set; }

		#endregion

		#region Methods params
		[XmlElement]
		public string InputParams { get; set; }

		[XmlElement]
		public string OutputParams { get; set; }

		[XmlElement]
		public string ObjectReturn { get; set; }
		#endregion

		#region Exception properties
		[XmlElement]
		public string Title { get; set; }

		[XmlElement]
		public string Severity { get; set; }

		/// <summary>
		/// Nullable so that an error with no number can be told apart from one whose number is 0.
		/// </summary>
		[XmlElement]
		public int? ErrorNumber { get; set; }

		[XmlElement]
		public int? ErrorSeverity { get; set; }

		[XmlElement]
		public int? ErrorState { get; set; }

		[XmlElement]
		public string ErrorMessage { get; set; }

		[XmlElement]
		public string ExceptionName { get; set; }		
		#endregion
		#endregion	
	}
}
