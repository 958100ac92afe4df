using System;

namespace Quasaren.Core.Business.Validation
{
    /// <summary>
    /// One validation failure: its message and the property it is about; compared by value.
    /// </summary>
    public class Error : IEquatable<Error>
    {
        public string Message { get; set; }

        public string PropertyName { get; set; }

        public bool Equals(Error other)
        {
            return other != null && Message == other.Message && PropertyName == other.PropertyName;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Error);
        }

        public override int GetHashCode()
        {
            return (Message ?? string.Empty).GetHashCode() ^ (PropertyName ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
