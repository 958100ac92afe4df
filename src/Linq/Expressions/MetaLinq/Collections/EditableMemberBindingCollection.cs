/*
 * Serializable list of editable member bindings that converts to and from System.Linq.Expressions
 * MemberBinding through EditableMemberBinding.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Quasaren.Core.Linq.Expressions.MetaLinq.Initializers;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Collections
{
    [System.Serializable]
    public class EditableMemberBindingCollection : List<EditableMemberBinding>
    {
        public EditableMemberBindingCollection()
        { }
        public EditableMemberBindingCollection(IEnumerable<EditableMemberBinding> source)
            : base(source)
        { }
        public EditableMemberBindingCollection(IEnumerable<MemberBinding> source)
        {
            foreach (MemberBinding mb in source)
                Add(EditableMemberBinding.CreateEditableMemberBinding(mb));
        }

        /// <summary>
        /// Lazy: each enumeration converts the current items anew, so bindings added or changed
        /// after the call still show up.
        /// </summary>
        public IEnumerable<MemberBinding> GetMemberBindings()
        {
            foreach (EditableMemberBinding mbe in this)
                yield return mbe.ToMemberBinding();
        }
    }
}
