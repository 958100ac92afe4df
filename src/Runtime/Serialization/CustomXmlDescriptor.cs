/*
 * Renders an object graph as indented XML by reflecting over readable public properties. Describe
 * creates a fresh instance for each call, so the writer, buffer and reference table are never
 * shared between calls. InnerSerialize opens a SerializedObject root and hands the object to
 * VisitObject, which recurses through property values, dictionary entries and enumerable items.
 * Each non-primitive object gets a ref-id on its first visit, and any later visit writes only a
 * pointer to that id, so shared references and cycles are neither repeated nor followed forever.
 * Primitive values become attributes while the writer still allows them and child elements after
 * that, and failures while reading properties are collected into an exceptions element instead of
 * stopping the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Quasaren.Core.Exceptions;

namespace Quasaren.Core.Runtime.Serialization
{
    public class CustomXmlDescriptor
    {
        #region Constants

        private const string XmlNamespaceXsi = "http://www.w3.org/2001/XMLSchema-instance";
        /// <summary>
        /// The ser namespace marks the descriptor's own attributes and elements, such as clr-type,
        /// ref-id, items and dictionary, so they cannot collide with property names.
        /// </summary>
        private const string XmlNamespaceSer = "http://serialization.example/2009/Serialization";
        private const string XmlNamespaceSerPrefix = "ser";
        private const string XmlNamespaceXsiPrefix = "xsi";

        #endregion

        #region Static

        /// <summary>
        /// Used only as a set: every value is null and only ContainsKey is consulted. Types listed
        /// here are written as text through GetString rather than as nested elements.
        /// </summary>
        private static readonly Dictionary<Type, Type> _dicPrimitives = new Dictionary<Type, Type>();
        /// <summary>
        /// Matched against each attribute's exact type with List.Contains, so a type derived from
        /// one of these attributes is not matched.
        /// </summary>
        private static readonly List<Type> _excludedAttributes = new List<Type>();

        static CustomXmlDescriptor()
        {
            _dicPrimitives.Add(typeof(bool), null);
            _dicPrimitives.Add(typeof(byte), null);
            _dicPrimitives.Add(typeof(DateTime), null);
            _dicPrimitives.Add(typeof(decimal), null);
            _dicPrimitives.Add(typeof(double), null);
            _dicPrimitives.Add(typeof(short), null);
            _dicPrimitives.Add(typeof(int), null);
            _dicPrimitives.Add(typeof(long), null);
            _dicPrimitives.Add(typeof(sbyte), null);
            _dicPrimitives.Add(typeof(float), null);
            _dicPrimitives.Add(typeof(string), null);
            _dicPrimitives.Add(typeof(ushort), null);
            _dicPrimitives.Add(typeof(uint), null);
            _dicPrimitives.Add(typeof(ulong), null);
            _dicPrimitives.Add(typeof(XmlQualifiedName), null);
            _dicPrimitives.Add(typeof(char), null);
            _dicPrimitives.Add(typeof(DateTimeOffset), null);
            _dicPrimitives.Add(typeof(Guid), null);
            _dicPrimitives.Add(typeof(TimeSpan), null);
            _dicPrimitives.Add(typeof(byte[]), null);

            _excludedAttributes.Add(typeof(XmlIgnoreAttribute));
            _excludedAttributes.Add(typeof(NonSerializedAttribute));
        }

        public static string Describe(object obj)
        {
            CustomXmlDescriptor descriptor = new CustomXmlDescriptor();
            return descriptor.InnerSerialize(obj);
        }

        #endregion

        #region Fields

        private XmlWriter _xml = null;
        /// <summary>
        /// Maps each visited object to its ref-id. Lookups use the object's own Equals and
        /// GetHashCode, so two distinct objects that compare equal share one id.
        /// </summary>
        private Dictionary<object, long> _dic = new Dictionary<object, long>();
        private Comparison<PropertyInfo> _orderProperties = new Comparison<PropertyInfo>(CompareProperties);
        /// <summary>
        /// The next id to hand out; ids start at 0 and increase by one for each newly visited
        /// object.
        /// </summary>
        private long _currentRef = 0;
        private StringBuilder sb = new StringBuilder();

        #endregion

        private CustomXmlDescriptor()
        {
        }

        private string InnerSerialize(object obj)
        {
            // A new buffer for each call keeps text from an earlier call out of the result.
            sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "    ";
            settings.NewLineChars = Environment.NewLine;
            settings.NewLineOnAttributes = true;
            // The XML declaration is left out, so the result starts directly with the root
            // element.
            settings.OmitXmlDeclaration = true;

            _xml = XmlWriter.Create(sb, settings);
            _xml.WriteStartElement("SerializedObject");
            // Declaring both prefixes on the root lets every nested element use xsi and ser
            // without repeating the declarations.
            _xml.WriteAttributeString("xmlns", XmlNamespaceXsiPrefix, null, XmlNamespaceXsi);
            _xml.WriteAttributeString("xmlns", XmlNamespaceSerPrefix, null, XmlNamespaceSer);

            // The top object's element is named after its runtime type name, for example Order; a
            // null object leaves the root empty, because VisitObject returns at once.
            VisitObject(obj != null ? obj.GetType() : null, obj, obj != null ? obj.GetType().Name : string.Empty);

            _xml.WriteEndElement();
            // Close flushes the writer into sb, which must happen before sb is read.
            _xml.Close();
            return sb.ToString();
        }

        private bool IsSerializable(Type type)
        {
            // Inherited attributes count as well, because GetCustomAttributes is called with true.
            foreach (Attribute attribute in type.GetCustomAttributes(true))
            {
                if (_excludedAttributes.Contains(attribute.GetType()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Leaves out a property that has an excluding attribute, whose current value is null, or
        /// whose declared type is excluded; a null value is dropped entirely rather than written as
        /// nil.
        /// </summary>
        private bool IsSerializable(PropertyInfo info, object obj)
        {
            foreach (Attribute attribute in info.GetCustomAttributes(true))
            {
                if (_excludedAttributes.Contains(attribute.GetType()))
                    return false;
            }

            if (info.CanRead)
            {
                // A getter that throws is ignored here, and the same failure is caught and
                // recorded when the value is read again in VisitObject; the getter therefore runs
                // twice for each property.
                try
                {
                    if (info.GetValue(obj, null) == null)
                        return false;
                }
                catch (Exception)
                {
                }
            }

            return IsSerializable(info.PropertyType);
        }

        /// <summary>
        /// Returns true when it wrote nothing, either because the input is null or because its
        /// runtime type carries an excluded attribute. The property loop then writes such a value
        /// as plain text; false means the value was fully written here.
        /// </summary>
        private bool VisitObject(Type objType, object obj, string name)
        {
            if (obj == null)
                return true;

            if (!IsSerializable(obj.GetType()))
                return true;

            // A named primitive becomes an attribute of the element that is open, for example an
            // int Count of 3 gives Count="3". Attributes are only allowed before any child
            // element, which is why the caller defers primitives once WriteState is Content and
            // CompareProperties puts primitive properties first.
            if (IsPrimitive(objType) && !string.IsNullOrEmpty(name))
            {
                _xml.WriteAttributeString(XmlConvert.EncodeLocalName(name), GetString(obj));
                return false;
            }

            // An object seen before gets only an element pointing to its earlier ref-id, so an
            // object reachable twice, or a cycle back to a parent, is written in full just once.
            if (_dic.ContainsKey(obj))
            {
                _xml.WriteStartElement(XmlConvert.EncodeLocalName(name));
                _xml.WriteAttributeString(XmlNamespaceSerPrefix, "pointer-to-ref-id", XmlNamespaceSer, GetString(_dic[obj]));
                _xml.WriteEndElement();
                return false;
            }

            // The id is registered before any property is visited, so a property that points back
            // to this object already finds it in _dic.
            long refId = _currentRef++;
            _dic.Add(obj, refId);

            List<PropertyInfo> properties = new List<PropertyInfo>(objType.GetProperties());
            // Write-only properties are dropped here; indexers are skipped in the loop below.
            properties.RemoveAll(p => !p.CanRead);
            properties.Sort(_orderProperties);

            _xml.WriteStartElement(XmlConvert.EncodeLocalName(name));
            _xml.WriteAttributeString(XmlNamespaceSerPrefix, "clr-type", XmlNamespaceSer, objType.FullName);
            _xml.WriteAttributeString(XmlNamespaceSerPrefix, "ref-id", XmlNamespaceSer, GetString(refId));

            List<KeyValuePair<string, Exception>> exceptions = new List<KeyValuePair<string, Exception>>();
            Dictionary<string, object> pendingValues = new Dictionary<string, object>();

            foreach (PropertyInfo property in properties)
            {
                if (property.GetIndexParameters().Length > 0)
                    continue;

                if (!IsSerializable(property, obj))
                    continue;

                try
                {
                    object value = property.GetValue(obj, new object[0]);
                    // Nullable primitives are deferred instead of visited, and so is a primitive value
                    // once a child element is written, as it can't be an attribute any more.
                    // Because null values are already filtered out, value.GetType() here never sees
                    // null.
                    if (IsNullablePrimitivaType(property.PropertyType) || IsPrimitive(value.GetType()) && _xml.WriteState == WriteState.Content)
                    {
                        // For example, an int? Age of 5 ends up as a child element Age with text 5
                        // rather than an attribute.
                        pendingValues.Add(property.Name, value);
                    }
                    else if (VisitObject(value.GetType(), value, property.Name))
                    {
                        // A value whose runtime type is excluded comes back true from VisitObject
                        // and is then written through its text form, the same way as a deferred
                        // primitive.
                        pendingValues.Add(property.Name, value);
                    }
                }
                catch (Exception ex)
                {
                    // A failing getter is recorded under the property's name, and the loop goes on
                    // with the next property.
                    exceptions.Add(new KeyValuePair<string, Exception>(property.Name, ex));
                }
            }

            // Deferred values become child elements holding GetString text, written after all
            // nested object elements, so the output order can differ from the sorted property
            // order.
            foreach (KeyValuePair<string, object> pending in pendingValues)
            {
                if (!string.IsNullOrEmpty(pending.Key))
                    _xml.WriteStartElement(XmlConvert.EncodeLocalName(pending.Key));

                if (pending.Value == null)
                    _xml.WriteAttributeString(XmlNamespaceXsiPrefix, "nil", XmlNamespaceXsi, "true");
                else
                    _xml.WriteString(GetString(pending.Value));

                if (!string.IsNullOrEmpty(pending.Key))
                    _xml.WriteEndElement();
            }

            if (exceptions.Count > 0)
            {
                _xml.WriteStartElement(XmlNamespaceSerPrefix, "exceptions", XmlNamespaceSer);
                foreach (KeyValuePair<string, Exception> exception in exceptions)
                {
                    // WriteString escapes its input, so each exception's XML from ExceptionLogger
                    // appears as escaped text inside the exceptions element, not as nested
                    // elements.
                    _xml.WriteString(ExceptionLogger.GetXmlVersion(exception.Value));
                }
                _xml.WriteEndElement();
            }

            // Dictionaries are written as key and value pairs and then return early, so they are
            // not also listed by the IEnumerable branch that every IDictionary would match.
            if (obj is IDictionary)
            {
                IDictionary dictionary = (IDictionary)obj;
                _xml.WriteStartElement(XmlNamespaceSerPrefix, "dictionary", XmlNamespaceSer);
                foreach (object key in dictionary.Keys)
                {
                    _xml.WriteStartElement(XmlNamespaceSerPrefix, "item", XmlNamespaceSer);
                    try
                    {
                        // A failure on one entry is swallowed, and its item is still closed so the
                        // rest of the output stays well formed. A string key "a" with an int value
                        // of 1 gives an item element with key and value attributes.
                        VisitObject(key != null ? key.GetType() : null, key, "key");
                        VisitObject(dictionary[key] != null ? dictionary[key].GetType() : null, dictionary[key], "value");
                    }
                    catch (Exception)
                    {
                    }
                    _xml.WriteEndElement();
                }
                _xml.WriteEndElement();
                // This closes the object's own element, because the early return skips the final
                // end tag below.
                _xml.WriteEndElement();
                return false;
            }

            // Strings never reach this point, because named primitives returned earlier; each
            // other enumerable lists its elements in item elements, and a null element leaves its
            // item empty.
            if (obj is IEnumerable)
            {
                _xml.WriteStartElement(XmlNamespaceSerPrefix, "items", XmlNamespaceSer);
                foreach (object item in (IEnumerable)obj)
                {
                    _xml.WriteStartElement(XmlNamespaceSerPrefix, "item", XmlNamespaceSer);
                    try
                    {
                        VisitObject(item != null ? item.GetType() : null, item, item != null ? item.GetType().Name : string.Empty);
                    }
                    catch (Exception)
                    {
                    }
                    _xml.WriteEndElement();
                }
                _xml.WriteEndElement();
            }

            _xml.WriteEndElement();
            return false;
        }

        /// <summary>
        /// Only these six nullable types are deferred as elements. A long? property is not listed,
        /// and its boxed value is a long, so it becomes an attribute while the writer is still in
        /// attribute state.
        /// </summary>
        public bool IsNullablePrimitivaType(Type type)
        {
            return type == typeof(int?)
                || type == typeof(double?)
                || type == typeof(decimal?)
                || type == typeof(bool?)
                || type == typeof(float?)
                || type == typeof(DateTime?);
        }

        #region Helpers

        /// <summary>
        /// Primitive-typed properties sort before all others, and ties are broken by name with
        /// culture-sensitive string comparison. For example, Id (Guid) and Name (string) come
        /// before Address (a class), with Id ahead of Name; int? counts as non-primitive here.
        /// </summary>
        private static int CompareProperties(PropertyInfo x, PropertyInfo y)
        {
            bool xIsPrimitive = IsPrimitive(x.PropertyType);
            bool yIsPrimitive = IsPrimitive(y.PropertyType);

            if (xIsPrimitive && !yIsPrimitive)
                return -1;
            if (yIsPrimitive && !xIsPrimitive)
                return 1;
            return x.Name.CompareTo(y.Name);
        }

        private static bool IsPrimitive(Type t)
        {
            return _dicPrimitives.ContainsKey(t);
        }

        /// <summary>
        /// XmlConvert gives culture-independent text, so a double 1.5 stays 1.5 even under a
        /// culture that writes a decimal comma. A byte[] becomes Base64, and any other type falls
        /// back to ToString.
        /// </summary>
        private static string GetString(object o)
        {
            if (o is bool)
                return XmlConvert.ToString((bool)o);
            if (o is byte)
                return XmlConvert.ToString((byte)o);
            if (o is DateTime)
                return XmlConvert.ToString((DateTime)o, XmlDateTimeSerializationMode.Local);
            if (o is decimal)
                return XmlConvert.ToString((decimal)o);
            if (o is double)
                return XmlConvert.ToString((double)o);
            if (o is short)
                return XmlConvert.ToString((short)o);
            if (o is int)
                return XmlConvert.ToString((int)o);
            if (o is long)
                return XmlConvert.ToString((long)o);
            if (o is sbyte)
                return XmlConvert.ToString((sbyte)o);
            if (o is float)
                return XmlConvert.ToString((float)o);
            if (o is ushort)
                return XmlConvert.ToString((ushort)o);
            if (o is uint)
                return XmlConvert.ToString((uint)o);
            if (o is ulong)
                return XmlConvert.ToString((ulong)o);
            if (o is char)
                return XmlConvert.ToString((char)o);
            if (o is DateTimeOffset)
                return XmlConvert.ToString((DateTimeOffset)o);
            if (o is Guid)
                return XmlConvert.ToString((Guid)o);
            if (o is TimeSpan)
                return XmlConvert.ToString((TimeSpan)o);
            if (o is byte[])
                return Convert.ToBase64String((byte[])o);
            return o.ToString();
        }

        #endregion
    }
}
