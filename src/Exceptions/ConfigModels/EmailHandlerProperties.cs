/*
 * Holds mail settings read from XML attributes as raw strings, with two XmlIgnore properties that
 * turn the Enabled and IsHighPriority strings into booleans with opposite defaults.
 */
using System;
using System.Net.Mail;
using System.Xml.Serialization;

namespace Quasaren.Core.Exceptions.ConfigModels
{
	public class EmailHandlerProperties
	{
		public const string DefaultFrom = "Quasaren Exceptions [exceptions@mailer.example]";
		
		[XmlAttribute]
		public string Enabled { get; set; }

		[XmlIgnore]
		public bool IsEnabled
		{
			get 
			{
				// Enabled unless the value equals "False", ignoring case. So null, empty, "no" or
				// any other text all mean enabled, and the value is not trimmed first.
				return Enabled == null || !Enabled.Equals(false.ToString(), StringComparison.CurrentCultureIgnoreCase); 
			}	
		}
		
		[XmlAttribute]
		public string From { get; set; }

		[XmlAttribute]
		public string To { get; set; }

		[XmlAttribute]
		public string CC { get; set; }

		[XmlAttribute]
		public string Bcc { get; set; }

		[XmlAttribute]
		public string SmtpServer { get; set; }

		/// <summary>
		/// High Priority email
		/// </summary>
		[XmlAttribute]
		public string IsHighPriority { get; set; }
		
		[XmlIgnore]
		public bool IsHighPriorityBool
		{
			get 
			{
				// Here the default is the opposite: only "true" after trimming, in any case, gives
				// true, while null, empty or any other text gives false.
				if (string.IsNullOrEmpty(IsHighPriority))
				{
					return false;
				}
				else
				{
					return true.ToString().Equals(IsHighPriority.Trim(), StringComparison.CurrentCultureIgnoreCase);
				}
			}	
		}
	}
}
