/*
 * Attribute that carries a data field name and an image-picker flag, both settable through its
 * constructors or as named properties; UsesImagePicker stays false unless a caller sets it.
 */
using System;

namespace Quasaren.Core.ComponentModel
{
    public class PropertyGridViewableAttribute : Attribute
    {
        private string _dataFieldName;
        private bool _usesImagePicker = false;
        public string DataFieldName { get { return _dataFieldName; } set { _dataFieldName = value; } }
        public bool UsesImagePicker { get { return _usesImagePicker; } set { _usesImagePicker = value; } }

        public PropertyGridViewableAttribute()
        {
        }
        /// <summary>
        /// Leaves UsesImagePicker at its false default.
        /// </summary>
        public PropertyGridViewableAttribute(string dataFieldName)
        {
            DataFieldName = dataFieldName;
        }
        public PropertyGridViewableAttribute(string dataFieldName, bool usesImagePicker)
        {
            DataFieldName = dataFieldName;
            UsesImagePicker = usesImagePicker;
        }
    }
}
