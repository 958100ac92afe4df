/*
 * Describes a mail message in serializable, cloneable form: a sender, three recipient lists,
 * subject and body with their encodings kept as strings, an HTML flag, priority, delivery
 * notification options, and lists of System.Net.Mail attachments and linked resources. The
 * constructor creates empty recipient, attachment and linked-resource lists, so callers can add to
 * them straight away, while From, Subject, Body and both encodings start null. Clone produces a
 * shallow copy.
 */
using System;
using System.Collections.Generic;
using Quasaren.Core.Business.Models.Entities;
using System.Net.Mail;

namespace Quasaren.Core.Net.Mail.Models.Entities
{
	[Serializable()]
	public class BaseMessageEntity : BaseEntity, ICloneable
	{
		#region Properties

		private BaseMailAddressEntityList _cc;
		public BaseMailAddressEntityList CC
		{
			get { return _cc; }
			set { _cc = value; }
		}


		private BaseMailAddressEntityList _bcc;
		public BaseMailAddressEntityList Bcc
		{
			get { return _bcc; }
			set { _bcc = value; }
		}

		private BaseMailAddressEntityList _to;
		public BaseMailAddressEntityList To
		{
			get { return _to; }
			set { _to = value; }
		}


		private BaseMailAddressEntity _from;
		public BaseMailAddressEntity From
		{
			get { return _from; }
			set { _from = value; }
		}

		private string _subject;
		public string Subject
		{
			get { return _subject; }
			set { _subject = value; }
		}

		private string _subjectEncoding;
		public string SubjectEncoding
		{
			get { return _subjectEncoding; }
			set { _subjectEncoding = value; }
		}

		private string _body;
		public string Body
		{
			get { return _body; }
			set { _body = value; }
		}

		private string _bodyEncoding;
		public string BodyEncoding
		{
			get { return _bodyEncoding; }
			set { _bodyEncoding = value; }
		}

		private bool _isBodyHtml;
		public bool IsBodyHtml
		{
			get { return _isBodyHtml; }
			set { _isBodyHtml = value; }
		}

		private MailPriority _priority;
		public MailPriority Priority
		{
			// Left unset, this is the enum's zero value, MailPriority.Normal.
			get { return _priority; }
			set { _priority = value; }
		}

		private DeliveryNotificationOptions _deliveryNotification;
		public DeliveryNotificationOptions DeliveryNotification
		{
			// Left unset, this is the zero value, DeliveryNotificationOptions.None, so no delivery
			// notices are requested.
			get { return _deliveryNotification; }
			set { _deliveryNotification = value; }
		}

		private List<Attachment> _attachements;
		public List<Attachment> Attachements
		{
			get { return _attachements; }
			set { _attachements = value; }
		}

		private List<LinkedResource> _linkedResources;
		public List<LinkedResource> LinkedResources
		{
			get { return _linkedResources; }
			set { _linkedResources = value; }
		}

		#endregion

        public BaseMessageEntity()
        {
            CC          = new BaseMailAddressEntityList();
            Bcc         = new BaseMailAddressEntityList();
            To          = new BaseMailAddressEntityList();
            LinkedResources = new List<LinkedResource>();
	        Attachements    = new List<Attachment>();
        }

        public object Clone ()
        {
            // MemberwiseClone copies field references only, so the clone shares the same recipient
            // lists, attachments and linked resources; adding an address to the clone's To list
            // also changes the original.
            return this.MemberwiseClone();
        }
	}
}
