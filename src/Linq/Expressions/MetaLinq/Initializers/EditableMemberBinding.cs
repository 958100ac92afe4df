/*
 * Serializable, editable form of a LINQ member binding. The static factory wraps an assignment, a
 * list binding or a member-member binding in the matching subclass. Each subclass turns itself
 * back into a MemberBinding, and the bound member is serialized through its string form in
 * MemberName.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Initializers
{
  [DataContract]
  [XmlInclude(typeof(EditableMemberAssignment))]
  [KnownType(typeof(EditableMemberMemberBinding))]
  [KnownType(typeof(EditableMemberListBinding))]
  [XmlInclude(typeof(EditableMemberListBinding))]
  [XmlInclude(typeof(EditableMemberMemberBinding))]
  [KnownType(typeof(EditableMemberAssignment))]
  public abstract class EditableMemberBinding
  {
    protected EditableMemberBinding()
    {
    }

    protected EditableMemberBinding(MemberBindingType type, MemberInfo member)
    {
      this.BindingType = type;
      this.Member = member;
    }

    public abstract MemberBindingType BindingType { get; set; }

    /// <summary>
    /// The MemberInfo itself is not serialized; MemberName carries it instead.
    /// </summary>
    [XmlIgnore]
    public MemberInfo Member { get; set; }

    [DataMember]
    public string MemberName
    {
      get
      {
        return this.Member.ToSerializableForm();
      }
      set
      {
        // The setter rebuilds the member from the stored string through an extension method called
        // on the current Member.
        this.Member = this.Member.FromSerializableForm(value);
      }
    }

    public abstract MemberBinding ToMemberBinding();

    public static EditableMemberBinding CreateEditableMemberBinding(MemberBinding member)
    {
      // Any other binding kind yields null.
      if (member is MemberAssignment) return new EditableMemberAssignment(member as MemberAssignment);
      else if (member is MemberListBinding) return new EditableMemberListBinding(member as MemberListBinding);
      else if (member is MemberMemberBinding) return new EditableMemberMemberBinding(member as MemberMemberBinding);
      else return null;
    }
  }
}
