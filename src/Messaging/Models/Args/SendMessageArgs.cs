/*
 * Argument object derived from BaseArgs that carries one message of the generic type; the
 * constructor sets it, and the Message setter can replace it.
 */
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Net.Mail.Models.Entities;

namespace Quasaren.Core.Messaging.Models.Args
{
    public class SendMessageArgs<tMessageEntity> : BaseArgs
    {
        public SendMessageArgs(tMessageEntity messageEntity)
        {
            Message = messageEntity;
        }

        private tMessageEntity _message;
        public tMessageEntity Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
