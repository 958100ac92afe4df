/*
 * Records the opening of a client session as a trace entry: the client address and session
 * identifier are written as XML attributes, and the session context as a child element.
 */
namespace Quasaren.Core.Business.Extensions.Models.Entities
{
	#region Using Directive
	using System;
	using System.Xml.Serialization;

	#endregion

	/// <summary>
	/// Entité représentant la création d'une session
	/// </summary>
    [Serializable]
    public class TraceSessionEntity : BaseTraceEntity
    {
        #region Constructors

        /// <summary>
        /// Used by XmlSerializer, which needs a parameterless constructor.
        /// </summary>
        public TraceSessionEntity() { }

        public TraceSessionEntity(DateTime time, String clientIP, String sessionID, String sessionContext)
            : base(time)
        {
            ClientIP = clientIP;
            SessionID = sessionID;
            SessionContext = sessionContext;
        }

        /// <summary>
        /// Same as the constructor above, except that the base also receives the context along with
        /// the time.
        /// </summary>
        public TraceSessionEntity(DateTime time, String context, String clientIP, String sessionID, String sessionContext)
            : base(time, context)
        {
            ClientIP = clientIP;
            SessionID = sessionID;
            SessionContext = sessionContext;
        }

        #endregion
        
        /// <summary>
        /// Adresse IP du client
        /// </summary>
        [XmlAttribute]
        public String ClientIP { get; set; }

        /// <summary>
        /// Session ID
        /// </summary>
        [XmlAttribute]
        public String SessionID { get; set; }

        [XmlElement]
        public String SessionContext { get; set; }        
    }
}
