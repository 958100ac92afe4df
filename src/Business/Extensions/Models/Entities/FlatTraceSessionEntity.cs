using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
	/// <summary>
	/// Temsil een FlatTrace Session 
	/// </summary>
	[Serializable]
	[XmlRoot( "Session" )]
	public class FlatTraceSessionEntity : BaseFlatTraceEntity
	{
		string _clientIp;
		string _sessionID;
		string _context;

		/// <summary>
		/// Serialized with the root element name Session, which matches Title.
		/// </summary>
		public FlatTraceSessionEntity ()
			: base ()
		{
		}

		/// <summary>
		/// Maakt een nieuwe instantie aan van <see cref="FlatTraceSessionEntity"/>
		/// </summary>
		/// <param name="context">De context dat deze gaat gebruiken bij wegscrijven</param>
		/// <param name="time">De tijd dat deze traceEntity aangemaakt is</param>
		/// <param name="clientip">Het IP Adress dat bij deze Sessie hoord</param>
		/// <param name="sessionID">De uniekde sessie ID</param>
		public FlatTraceSessionEntity ( string context , DateTime time , string clientip , string sessionID )
			: base ( context , time )
		{
			this.ClientIP = clientip;
			this.SessionID = sessionID;
			// The trace context passed to the base is also assigned to Context here. The
			// five-argument overload sets SessionContext from a separate value instead.
			this.Context = context;
		}

		/// <summary>
		/// Use this overload when the session context differs from the trace context given to the
		/// base.
		/// </summary>
		public FlatTraceSessionEntity ( string context , DateTime time , string clientip , string sessionID , string sessioncontext )
			: base ( context , time )
		{
			this.ClientIP = clientip;
			this.SessionID = sessionID;
			this.SessionContext = sessioncontext;
		}

		[XmlAttribute()]
		public string ClientIP
		{
			get { return _clientIp; }
			set { _clientIp = value; }
		}

		[XmlAttribute()]
		public string SessionID
		{
			get { return _sessionID; }
			set { _sessionID = value; }
		}

		/// <summary>
		/// Stored as a child element, unlike ClientIP and SessionID, which are attributes.
		/// </summary>
		[XmlElement()]
		public string SessionContext
		{
			get { return _context; }
			set { _context = value; }
		}

		/// <summary>
		/// Fixed title, the same as the XmlRoot name.
		/// </summary>
		public override string Title
		{
			get { return "Session"; }
		}
	}
}
