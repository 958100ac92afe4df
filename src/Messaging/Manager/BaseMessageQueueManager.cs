/*
 * Wraps one System.Messaging queue for entity types derived from BaseMessageEntity. The
 * constructor opens or creates the queue, and SendMessage turns an entity's body, formatter, title
 * and priority into a Message. The receive, peek and list methods turn Messages back into new
 * entities through a shared converter. Sending raises MessageSentComplete, and a receive that
 * yields a message raises MessageReceive.
 */
namespace Quasaren.Core.Messaging.Manager
{
	#region Using Directive

	using System;
	using System.Messaging;
    using Quasaren.Core.Messaging.Models.Entities;
    using System.Collections.Generic;
    using Quasaren.Core.Messaging.Models.Args;

	#endregion

	/// <summary>
    /// Classe de base pour les gestionnaires de messages de l'application.
	/// </summary>
    public class BaseMessageQueueManager<tMessageEntity> where tMessageEntity : BaseMessageEntity
    {
        #region Fields
        private MessageQueue _queueManager = null;

        #endregion

        #region Event
        public event EventHandler MessageSentComplete;
        #endregion

        public event EventHandler<ReceivedMessageArgs<tMessageEntity>> MessageReceive;


        /// <summary>
        /// Initializes a new instance of the BaseMessageQueueManager class.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// </exception>
        public BaseMessageQueueManager(string queueNamePath, bool createIsNotExist)
        {
            // An existing queue is opened; a missing one is created only when createIsNotExist is
            // true, and otherwise the constructor throws ArgumentException naming the path.
            if (MessageQueue.Exists((queueNamePath)))
            {
                _queueManager = new MessageQueue(queueNamePath);
            }
            else
            {
                if (createIsNotExist)
                {
                    _queueManager = MessageQueue.Create(queueNamePath);
                }
                else
                {
                    throw new ArgumentException(string.Format("La route de message n'existe pas, {0}",
                        queueNamePath));
                }
            }
        }

        #region Methods
        /// <summary>
        /// Envoyer un message
        /// </summary>
        public virtual void SendMessage(SendMessageArgs<tMessageEntity> args)
        {
            var msg = args.Message;
            // The Message constructor serializes the body with the entity's formatter.
            var message = new Message(msg.Body, msg.MessageFormatter);

            message.Label = msg.Title;
            message.Priority = msg.Priority;

            _queueManager.Send(message);

            // Raised only after Send returns; if Send throws, no event fires.
            OnMessageSentComplete();
        }

        /// <summary>
        /// Réception d'un messaeg.
        /// </summary>
        public virtual tMessageEntity ReceiveMessage()
        {
            // Returns null when nothing arrives within one second, in which case no MessageReceive
            // event is raised.
            var message = ReceivedTimeOut();
            if (message != null)
                OnMessageReceive(message);
            return message;
        }

        private tMessageEntity ReceivedTimeOut()
        {
            try
            {
                // Receive removes the message from the queue, unlike Peek below.
                return ConvertMessageToMessageEntity(_queueManager.Receive(new TimeSpan(0, 0, 1)));
            }
            // Only a time-out means an empty queue; any other failure reaches the caller.
            catch (MessageQueueException ex) when (ex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
            {
                return null;
            }
        }

        /// <summary>
        /// Peak un messaeg.
        /// </summary>
        public virtual tMessageEntity Peak()
        {
            return PeekWithoutTimeOut();
        }

        private tMessageEntity PeekWithoutTimeOut()
        {
            try
            {
                // Peek leaves the message in the queue and waits at most 100 milliseconds.
                return ConvertMessageToMessageEntity(_queueManager.Peek(new TimeSpan(0, 0, 0, 0, 100)));
            }
            // Only a time-out means an empty queue; any other failure reaches the caller.
            catch (MessageQueueException ex) when (ex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
            {
                return null;
            }
        }
        /// <summary>
        /// Obtenir tous les messages
        /// </summary>
        public virtual List<tMessageEntity> GetAllMessage(ReceiveMessageArgs args)
        {
            var messages = new List<tMessageEntity>();

            // GetAllMessages returns the messages present now without removing them.
            foreach (Message msg in  _queueManager.GetAllMessages())
            {
                messages.Add(ConvertMessageToMessageEntity(msg));
            }

            return messages;
        }


        private tMessageEntity ConvertMessageToMessageEntity(Message msg)
        {
            // Activator.CreateInstance needs a public parameterless constructor on tMessageEntity,
            // which the generic constraint doesn't require; without one it throws
            // MissingMethodException.
            var entity = (tMessageEntity)Activator.CreateInstance(typeof(tMessageEntity));

            // The formatter has to be set before Body is read, since Message deserializes the body
            // with it at that point.
            msg.Formatter = entity.MessageFormatter;
            entity.Body = msg.Body;
            entity.Title = msg.Label;

            return entity;
        }

        /// <summary>
        /// Supprimer tous les messages dans la queue
        /// </summary>
        public virtual void PurgeAllMessage()
        {
            // Purge deletes every message in the queue, not only those this instance sent.
            _queueManager.Purge();
        }

        #endregion

        protected void OnMessageSentComplete()
        {
            // Raised on the calling thread, and only when a handler is subscribed.
            if (MessageSentComplete != null)
                MessageSentComplete(this, new EventArgs());
        }

        protected void OnMessageReceive(tMessageEntity messageEntity)
        {
            if (MessageReceive != null)
                MessageReceive(this,new ReceivedMessageArgs<tMessageEntity> (messageEntity));
        }
    }
}
