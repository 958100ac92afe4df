/*
 * Serializable base for queued message entities: subclasses supply the formatter, and each
 * instance carries a body, title, priority and identifier. Body is internal, so only this assembly
 * can set or read it.
 */
using System;
using System.Messaging;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Messaging.Models.Entities
{
  [Serializable]
  public abstract class BaseMessageEntity : BaseEntity
  {
    private object _body;
    private string _title;
    private MessagePriority _priority;
    private Guid _messageGuid;

    public abstract IMessageFormatter MessageFormatter { get; }

    internal object Body
    {
      get { return _body; }
      set { _body = value; }
    }

    public string Title
    {
      get { return _title; }
      set { _title = value; }
    }

    public virtual MessagePriority Priority
    {
      get { return _priority; }
      set { _priority = value; }
    }

    public virtual Guid MessageGuid
    {
      get { return _messageGuid; }
      set { _messageGuid = value; }
    }

  }
}
