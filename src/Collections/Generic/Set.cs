using System.Collections;
using System.Collections.Generic;

namespace Quasaren.Core.Collections.Generic
{
    /// <summary>
    /// A set of distinct items.
    /// </summary>
    public class Set<T> : IEnumerable<T>
    {
        private readonly HashSet<T> _items = new HashSet<T>();

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Adds the item; false when it was there already.
        /// </summary>
        public bool Add(T item)
        {
            return _items.Add(item);
        }

        public void AddMany(IEnumerable<T> items)
        {
            _items.UnionWith(items);
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
