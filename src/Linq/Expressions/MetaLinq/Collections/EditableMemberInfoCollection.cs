/*
 * Keeps reflection members as strings in their serializable form. Each MemberInfo is converted
 * when the collection is built and converted back on enumeration through ReflectionExtensions.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Quasaren.Core.Linq.Expressions.MetaLinq.Extensions;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Collections
{
    public class EditableMemberInfoCollection : List<string>
    {
        public EditableMemberInfoCollection()
        { }
        public EditableMemberInfoCollection(IEnumerable<string> source)
            : base(source)
        { }
        /// <summary>
        /// A null source gives an empty collection.
        /// </summary>
        public EditableMemberInfoCollection(IEnumerable<MemberInfo> source)
        {
            if (source != null)
                foreach (MemberInfo m in source)
                    Add(m.ToSerializableForm());
        }


        /// <summary>
        /// Lazy: yields one MemberInfo per stored string in list order, rebuilt on every
        /// enumeration.
        /// </summary>
        public IEnumerable<MemberInfo> GetMembers()
        {
            MemberInfo previous = null;
            foreach (string m in this)
            {
                yield return ReflectionExtensions.FromSerializableForm(previous, m);
            }
        }
    }
}
