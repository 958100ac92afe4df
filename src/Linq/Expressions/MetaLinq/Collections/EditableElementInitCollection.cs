/*
 * Serializable list of editable element initializers that converts both ways: one constructor
 * wraps each LINQ ElementInit, and GetElementsInit turns each entry back through ToElementInit.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Quasaren.Core.Linq.Expressions.MetaLinq.Initializers;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Collections
{
    [Serializable]
    public class EditableElementInitCollection : List<EditableElementInit>
    {

        public EditableElementInitCollection() { }
        public EditableElementInitCollection(IEnumerable<EditableElementInit> source) : base(source) { }
        public EditableElementInitCollection(IEnumerable<ElementInit> source)
        {
            foreach (ElementInit el in source) Add(new EditableElementInit(el));
        }

        /// <summary>
        /// Conversion is lazy, done only as the sequence is enumerated, and changing the list
        /// during enumeration makes List throw InvalidOperationException.
        /// </summary>
        public IEnumerable<ElementInit> GetElementsInit()
        {
            foreach (EditableElementInit edElInit in this)
                yield return edElInit.ToElementInit();
        }


    }
}
