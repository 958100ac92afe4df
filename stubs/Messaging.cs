// Stand-in for System.Messaging (MSMQ), which Mono can't do here: Mono's own needs a RabbitMQ
// server and fails its calls. Queues live for the process and are found by path; messages leave in
// priority then arrival order; a body is written by the message's formatter when sent and read
// back through the formatter the receiver sets; an empty queue times out with
// MessageQueueException (IOTimeout). Only what Quasaren.Core's message queue manager calls is here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace System.Messaging
{
    public enum MessagePriority
    {
        Lowest = 0,
        VeryLow = 1,
        Low = 2,
        Normal = 3,
        AboveNormal = 4,
        High = 5,
        VeryHigh = 6,
        Highest = 7
    }

    public interface IMessageFormatter
    {
        void Write(Message message, object obj);

        object Read(Message message);
    }

    /// <summary>
    /// Writes a body as XML and reads it back as whichever of the target types it is.
    /// </summary>
    public class XmlMessageFormatter : IMessageFormatter
    {
        private readonly Type[] _targetTypes;

        public XmlMessageFormatter(Type[] targetTypes)
        {
            _targetTypes = targetTypes;
        }

        public void Write(Message message, object obj)
        {
            var stream = new MemoryStream();
            new XmlSerializer(obj.GetType()).Serialize(stream, obj);
            message.BodyStream = stream;
        }

        public object Read(Message message)
        {
            message.BodyStream.Position = 0;
            using (XmlReader reader = XmlReader.Create(message.BodyStream, new XmlReaderSettings { CloseInput = false }))
            {
                foreach (Type type in _targetTypes)
                {
                    var serializer = new XmlSerializer(type);
                    if (serializer.CanDeserialize(reader))
                        return serializer.Deserialize(reader);
                }
            }
            throw new InvalidOperationException("The message body is of none of the formatter's target types.");
        }
    }

    public class Message
    {
        private readonly object _body;

        /// <summary>
        /// A message built this way has no formatter here, so Send fails on it. In System.Messaging
        /// a new Message uses an XmlMessageFormatter by default.
        /// </summary>
        public Message()
        {
            Priority = MessagePriority.Normal;
        }

        public Message(object body, IMessageFormatter formatter)
            : this()
        {
            _body = body;
            Formatter = formatter;
        }

        public IMessageFormatter Formatter { get; set; }

        public string Label { get; set; }

        public MessagePriority Priority { get; set; }

        public Stream BodyStream { get; set; }

        /// <summary>
        /// The body given, or for a sent message the body its formatter reads from BodyStream.
        /// </summary>
        public object Body
        {
            get { return BodyStream == null ? _body : Formatter.Read(this); }
        }

        internal long ArrivalOrder { get; set; }
    }

    public enum MessageQueueErrorCode
    {
        QueueNotFound,
        QueueExists,
        IOTimeout,
    }

    public class MessageQueueException : Exception
    {
        internal MessageQueueException(string message, MessageQueueErrorCode errorCode)
            : base(message)
        {
            MessageQueueErrorCode = errorCode;
        }

        public MessageQueueErrorCode MessageQueueErrorCode { get; private set; }
    }

    public class MessageQueue
    {
        private static readonly Dictionary<string, List<Message>> Queues = new Dictionary<string, List<Message>>(StringComparer.OrdinalIgnoreCase);
        private static long _arrivals;
        private readonly List<Message> _messages;

        /// <summary>
        /// A missing queue throws at construction here. System.Messaging's constructor checks
        /// nothing and reports the missing queue at the first operation.
        /// </summary>
        public MessageQueue(string path)
        {
            lock (Queues)
            {
                if (!Queues.TryGetValue(path, out _messages))
                    throw new MessageQueueException("The queue " + path + " does not exist.", MessageQueueErrorCode.QueueNotFound);
            }
        }

        public static bool Exists(string path)
        {
            lock (Queues)
                return Queues.ContainsKey(path);
        }

        public static MessageQueue Create(string path)
        {
            lock (Queues)
            {
                if (Queues.ContainsKey(path))
                    throw new MessageQueueException("The queue " + path + " already exists.", MessageQueueErrorCode.QueueExists);
                Queues.Add(path, new List<Message>());
            }
            return new MessageQueue(path);
        }

        public void Send(Message message)
        {
            var sent = new Message { Label = message.Label, Priority = message.Priority };
            message.Formatter.Write(sent, message.Body);
            lock (_messages)
            {
                sent.ArrivalOrder = ++_arrivals;
                _messages.Add(sent);
                Monitor.PulseAll(_messages);
            }
        }

        /// <summary>
        /// The message returned has no formatter until the caller sets one, so reading Body fails
        /// before then. System.Messaging gives a received message the queue's Formatter.
        /// </summary>
        public Message Receive(TimeSpan timeout)
        {
            return Next(timeout, true);
        }

        public Message Peek(TimeSpan timeout)
        {
            return Next(timeout, false);
        }

        public Message[] GetAllMessages()
        {
            lock (_messages)
                return Ordered().ToArray();
        }

        public void Purge()
        {
            lock (_messages)
                _messages.Clear();
        }

        private IEnumerable<Message> Ordered()
        {
            return _messages.OrderByDescending(m => m.Priority).ThenBy(m => m.ArrivalOrder);
        }

        private Message Next(TimeSpan timeout, bool remove)
        {
            DateTime until = DateTime.UtcNow + timeout;
            lock (_messages)
            {
                while (_messages.Count == 0)
                {
                    TimeSpan left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_messages, left) && _messages.Count == 0)
                        throw new MessageQueueException("Timeout for the requested operation has expired.", MessageQueueErrorCode.IOTimeout);
                }
                Message next = Ordered().First();
                if (remove)
                    _messages.Remove(next);
                return next;
            }
        }
    }
}
