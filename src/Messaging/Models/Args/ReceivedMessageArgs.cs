/*
 * Event data carrying one received message entity, read-only after construction; the parameterless
 * constructor stores default(tMessageBody), which is null for a class type.
 */
using System;
using Quasaren.Core.Messaging.Models.Entities;

namespace Quasaren.Core.Messaging.Models.Args
{
    public class ReceivedMessageArgs<tMessageBody> : EventArgs
        where tMessageBody : BaseMessageEntity
    {

        public ReceivedMessageArgs() : this(default(tMessageBody))
        {
        }


        public ReceivedMessageArgs(tMessageBody receivedMessage)
        {
            _receivedMessage = receivedMessage;
        }

        /// <summary>
        /// The initializer runs before either constructor body, so the constructor's assignment is
        /// the value that stays.
        /// </summary>
        private tMessageBody _receivedMessage = default(tMessageBody);

        public tMessageBody ReceivedMessage
        {
            get
            {
                return _receivedMessage;
            }
        }
    }
}
