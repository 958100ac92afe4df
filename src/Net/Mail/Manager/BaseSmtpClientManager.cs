/*
 * Sends mail through a System.Net.Mail.SmtpClient created in the constructor. Its host comes from
 * the SmtpServerHost application setting, from an explicit host, or from a host and port. Send
 * turns a BaseMessageEntity into a MailMessage, copying recipients, sender, subject, priority,
 * attachments and an HTML body view, and then sends it synchronously. The same client instance is
 * reused for every send.
 */
using System.Net.Mail;
using Quasaren.Core.Helper;
using Quasaren.Core.Net.Mail.Models.Args;

namespace Quasaren.Core.Net.Mail.Manager
{
    /// <summary>
    /// Provides a collection of methods to send emails using smtp protocol.
    /// </summary>
    public class BaseSmtpClientManager
    {
        public static readonly string SmtpServerConfigKey = "SmtpServerHost";
        private SmtpDeliveryMethod deliveryMethod;

        /// <summary>
        /// Will contains the reference of Smtp client in use.
        /// </summary>
        private SmtpClient _smtpClient = null;

        /// <summary>
        /// Will initializes the Manager with the default values.
        /// </summary>
        public BaseSmtpClientManager()
        {
            // An empty string is passed as the fallback value for the SmtpServerHost setting.
            _smtpClient = new SmtpClient(ConfigurationHelper.GetApplicationSetting(SmtpServerConfigKey, ""));
        }

        public BaseSmtpClientManager(string host)
        {
            _smtpClient = new SmtpClient(host);
        }

        public BaseSmtpClientManager(string host, int port)
        {
            _smtpClient = new SmtpClient(host, port);
        }

        /// <summary>
        /// Will represents the Host of the current Smtp client in use.
        /// </summary>
        public string Host
        {
            // Host and Port read and write the wrapped client directly, so a change applies to
            // every later send.
            get { return _smtpClient.Host; }
            set { _smtpClient.Host = value; }
        }

        /// <summary>
        /// Will represents the Port of the current Smtp client in use.
        /// </summary>
        public int Port
        {
            get { return _smtpClient.Port; }
            set { _smtpClient.Port = value; }
        }

        public SmtpDeliveryMethod DeliveryMethod
        {
            get { return deliveryMethod; }
            set { deliveryMethod = value; }
        }

        public virtual void Send(SendBaseMessageEntityArg args)
        {
            // Only args.Message is used, and a new MailMessage is built for each call.
            _smtpClient.Send(ConvertBaseMessageEntityToMailMessage(args.Message));
        }

        private MailMessage ConvertBaseMessageEntityToMailMessage(Models.Entities.BaseMessageEntity entity)
        {
            MailMessage message = new MailMessage();

            // To, Bcc and CC are copied entry by entry through
            // ConvertBaseMailAdressEntityToMailAdress, so one malformed address stops the whole
            // conversion.
            foreach (Models.Entities.BaseMailAddressEntity item in entity.To)
            {
                message.To.Add(ConvertBaseMailAdressEntityToMailAdress(item));
            }
            foreach (Models.Entities.BaseMailAddressEntity item in entity.Bcc)
            {
                message.Bcc.Add(ConvertBaseMailAdressEntityToMailAdress(item));
            }
            foreach (Models.Entities.BaseMailAddressEntity item in entity.CC)
            {
                message.CC.Add(ConvertBaseMailAdressEntityToMailAdress(item));
            }

            // body
            AlternateView body = AlternateView.CreateAlternateViewFromString(entity.Body, !string.IsNullOrEmpty(entity.BodyEncoding) ? System.Text.Encoding.GetEncoding(entity.BodyEncoding) : System.Text.Encoding.UTF8, "text/html");
            // The body is attached only as a text/html alternate view, encoded with BodyEncoding,
            // or with UTF-8 when that is empty; an unknown encoding name makes
            // Encoding.GetEncoding throw. Linked resources are added to that view so the HTML can
            // refer to them.
            foreach (LinkedResource item in entity.LinkedResources)
            {
                body.LinkedResources.Add(item);
            }
            message.AlternateViews.Add(body);

            message.DeliveryNotificationOptions = entity.DeliveryNotification;
            message.From = ConvertBaseMailAdressEntityToMailAdress(entity.From);
            message.IsBodyHtml = entity.IsBodyHtml;
            message.Priority = entity.Priority;
            // Attachment objects are added as they are, so the message and the entity share the
            // same instances.
            foreach (System.Net.Mail.Attachment item in entity.Attachements)
            {
                message.Attachments.Add(item);
            }
            message.Subject = entity.Subject;
            // This uses the same fallback as the body: an empty SubjectEncoding gives UTF-8.
            message.SubjectEncoding = !string.IsNullOrEmpty(entity.SubjectEncoding) ? System.Text.Encoding.GetEncoding(entity.SubjectEncoding) : System.Text.Encoding.UTF8;

            return message;

        }

        private MailAddress ConvertBaseMailAdressEntityToMailAdress(Models.Entities.BaseMailAddressEntity entity)
        {
            // MailAddress parses FullAddress and throws FormatException when it is not a valid
            // address.
            return new MailAddress(entity.FullAddress, entity.DisplayName);
        }
    }
}
