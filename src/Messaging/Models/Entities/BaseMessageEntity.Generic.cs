/*
 * Typed layer over the base message entity: MessageBody casts the inherited Body to tBody, and the
 * formatter is an XML formatter built for tBody.
 */
using System.Messaging;

namespace Quasaren.Core.Messaging.Models.Entities
{
    [System.Serializable]
    public abstract class BaseMessageEntity<tBody> : BaseMessageEntity
    {
        /// <summary>
        /// Obtient ou définit le corps du message XML
        /// </summary>
        public tBody MessageBody
        {
            get
            {
                return (tBody)Body;
            }
            set
            {
                Body = value;
            }
        }

        public override IMessageFormatter MessageFormatter
        {
            // Each read of this property builds a new formatter.
            get { return new XmlMessageFormatter(new[] { typeof(tBody) }); }
        }
    }
}
