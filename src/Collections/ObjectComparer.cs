/*
 * Comparers for sorting arbitrary objects. ObjectComparer delegates to System.Collections.Comparer
 * with a chosen culture and negates the result for descending order. ObjectPropertyComparer
 * instead compares values read through TypeDescriptor for a comma-separated list of property
 * names, trying each in turn until one differs. Direction and Culture are read on every call, so
 * changing them affects the next comparison.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Quasaren.Core.Collections
{
    public class ObjectComparer : IComparer<object>
    {
        public ObjectComparer(CompareDirection compareDirection, CultureInfo culture)
        {
            _compareDirection = compareDirection;
            _culture = culture;
        }

        public CompareDirection Direction
        {
            get { return this._compareDirection; }
            set { this._compareDirection = value; }
        }
        public CultureInfo Culture
        {
            get { return this._culture; }
            set { this._culture = value; }
        }

        public virtual int Compare(object x, object y)
        {
            // A new Comparer is built on each call, so a changed Culture applies at once, and
            // culture-aware rules apply to strings.
            Comparer comparer = new Comparer(this.Culture);
            if (this.Direction == CompareDirection.Ascending)
            {
                return comparer.Compare(x, y);
            }
            else
            {
                // Negating the result reverses the order: comparing 1 with 2 gives a negative
                // value ascending and a positive value descending.
                return comparer.Compare(x, y) * -1;
            }
        }


        private CompareDirection _compareDirection;
        private CultureInfo _culture;

    }


    public class ObjectPropertyComparer : Quasaren.Core.Collections.ObjectComparer
    {
        public ObjectPropertyComparer(string propertyName, CompareDirection compareDirection, CultureInfo culture)
            : base(compareDirection, culture)
        {
            this._propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return this._propertyName; }
            set { this._propertyName = value; }
        }

        public override int Compare(object x, object y)
        {
            // For "LastName, FirstName" there are two keys, and FirstName is compared only when
            // the LastName values are equal. Entries left blank by extra commas or spaces are
            // skipped.
            string[] properties = this._propertyName.Split(',');
            foreach (string prop in properties)
            {
                string name = prop.Trim();
                if (name.Length > 0)
                {
                    Comparer comparer = new Comparer(this.Culture);
                    // The lookup ignores case because Find is called with true. Each object is
                    // looked up on its own, so x and y may be different types as long as both
                    // expose the named property.
                    PropertyDescriptor xDescriptor = TypeDescriptor.GetProperties(x, true).Find(name, true);
                    PropertyDescriptor yDescriptor = TypeDescriptor.GetProperties(y, true).Find(name, true);
                    int result = (this.Direction == CompareDirection.Ascending) ? comparer.Compare(xDescriptor.GetValue(x), yDescriptor.GetValue(y)) : (comparer.Compare(xDescriptor.GetValue(x), yDescriptor.GetValue(y)) * -1);
                    if (result != 0)
                    {
                        return result;
                    }
                }
            }
            // Either every listed property compared equal or the list held no names, so the
            // objects count as equal.
            return 0;
        }

        private string _propertyName;
    }

}
