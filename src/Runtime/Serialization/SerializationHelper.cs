using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using Quasaren.Core.Runtime.Serialization.Xml;

namespace Quasaren.Core.Runtime.Serialization
{
    public static class SerializationHelper
    {
        #region Xml Serialization

        /// <summary>
        /// Returns a xml of an object as string type.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string XmlSerializeToString(object obj)
        {
            // The default keeps the full document, with its XML declaration and namespaces.
            return XmlSerializeToString(obj, true);
        }

        /// <summary>
        /// Returns a xml of an object as string type.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string XmlSerializeToString(object obj, Type tobj)
        {
            // Null becomes an empty string, which none of the deserialize methods can parse, so
            // null does not round-trip.
            if (obj == null)
                return string.Empty;
            // Serializes as tobj rather than the runtime type. A derived instance must be known to
            // tobj's serializer, or Serialize throws InvalidOperationException.
            XmlSerializer _xmlSerizlizer = new XmlSerializer(tobj);
            StringBuilder _result = new StringBuilder();
            using (TextWriter _tw = new StringWriter(_result))
            {
                 _xmlSerizlizer.Serialize(_tw, obj);
            }
            return _result.ToString();
        }

        /// <summary>
        /// Returns a xml of an object as string type specifying whether
        /// the xml must contain full content or exclude header and
        /// namespace.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fullXmlSupport"></param>
        /// <returns></returns>
        public static string XmlSerializeToString(object obj, bool fullXmlSupport)
        {
            if (obj == null)
                return string.Empty;

            // Uses the runtime type, so the root element is named after the derived type. Reading
            // it back needs that same type, as XmlClone does.
            XmlSerializer _xmlSerizlizer = new XmlSerializer(obj.GetType());
            StringBuilder _result = new StringBuilder();
            TextWriter _tw;
            if (fullXmlSupport)
            {
                using (_tw = new StringWriter(_result))
                {
                    _xmlSerizlizer.Serialize(_tw, obj);
                }
            }
            else
            {
                // Nested usings dispose in reverse order. The fragment writer closes before the
                // StringWriter it writes into.
                using (_tw = new StringWriter(_result))
                using (XmlFragmentWriter _xfw = new XmlFragmentWriter(_tw))
                {
                    _xmlSerizlizer.Serialize(_xfw, obj);
                }
            }
            // Because this is a StringWriter, a full declaration states utf-16. Text here is
            // therefore always parsed from a string, never from raw bytes.
            return _result.ToString();
        }

        /// <summary>
        /// Retrieves a generic object of the specified type that serialized in
        /// xml format into a string within a string variable.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static T XmlDeserializeFromString<T>(string xmlString)
        {
            return (T)XmlDeserializeFromString(xmlString, typeof(T));
        }

        /// <summary>
        /// Retrieves a generic object of the specified type that serialized in
        /// xml format into a string within a string variable.
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static object XmlDeserializeFromString(string xmlString, Type objType)
        {
            // A null xmlString throws ArgumentNullException in StringReader. An empty one fails in
            // Deserialize.
            XmlSerializer _xmlSerizlizer = new XmlSerializer(objType);
            using (TextReader _reader = new StringReader(xmlString))
            {
                return _xmlSerizlizer.Deserialize(_reader);
            }
        }

        /// <summary>
        /// Returns the result of the first type whose serializer accepts the root element, so the
        /// order of types decides ties. Returns null when no type matches.
        /// </summary>
        public static object XmlDeserializeFromString(string xmlString, Type[] types)
        {
            List<XmlSerializer> _serializers = new List<XmlSerializer>();
            foreach (Type type in types)
            {
                _serializers.Add(new XmlSerializer(type));
            }
            object _object = null;
            using (TextReader _reader = new StringReader(xmlString))
            {
                XmlReader _xmlReader= XmlReader.Create(_reader);
                for (int i = 0; i < _serializers.Count; i++)
                {
                    // CanDeserialize only inspects the root element and does not consume it, so
                    // one reader serves every candidate in turn.
                    if (_serializers[i].CanDeserialize(_xmlReader))
                    {
                        _object = _serializers[i].Deserialize(_xmlReader);
                        break;
                    }
                }
                _xmlReader.Close();
                return _object;
            }
        }


        #region Base64String Xml Serialization

        public static string XmlSerializeToBase64String(object obj)
        {
            // The UTF-8 bytes of a utf-16-declared document are fine here, because the reverse
            // path decodes them back to a string before parsing. A null obj gives "".
            byte[] _byteArray = Encoding.UTF8.GetBytes(SerializationHelper.XmlSerializeToString(obj));
            string _resultString = Convert.ToBase64String(_byteArray);
            return _resultString;
        }

        public static string XmlSerializeToBase64String(object obj, Type tobj)
        {
            byte[] _byteArray = Encoding.UTF8.GetBytes(SerializationHelper.XmlSerializeToString(obj, tobj));
            string _resultString = Convert.ToBase64String(_byteArray);
            return _resultString;
        }

        /// <summary>
        /// A call whose argument's static type is not object binds here rather than to the object
        /// overload. Serialization then follows the static type, not the runtime type.
        /// </summary>
        public static string XmlSerializeToBase64String<tType>(tType obj)
        {
            return SerializationHelper.XmlSerializeToBase64String(obj, typeof(tType));
        }

        public static T XmlDeserializeFromBase64String<T>(string base64String)
        {
            return (T)XmlDeserializeFromBase64String(base64String, typeof(T));
        }

        public static object XmlDeserializeFromBase64String(string base64String, Type objType)
        {
            // Malformed Base64 throws FormatException before any XML is read.
            byte[] _byteArray = Convert.FromBase64String(base64String);
            string _xmlString = Encoding.UTF8.GetString(_byteArray);
            return XmlDeserializeFromString(_xmlString, objType);
        }

        #endregion

        #region Xml Files Serialization

        /// <summary>
        /// Serializes to a specific file.
        /// </summary>
        /// <typeparam name="T">The type to serialize.</typeparam>
        /// <param name="obj">The object to serialize.</param>
        /// <param name="filePath">The file to save to.</param>
        public static void XmlSerializeToFile<T>(T obj, string filePath)
        {
            // Passing false overwrites any existing file instead of appending. The StreamWriter
            // writes UTF-8.
            using (System.IO.StreamWriter stream = new System.IO.StreamWriter(filePath, false))
            {
                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(T));
                serializer.Serialize(stream, obj);
            }
        }

        /// <summary>
        /// Deserializes from a specific file.
        /// </summary>
        /// <typeparam name="T">The type to deserialize.</typeparam>
        /// <param name="filePath">The file to deserialize from.</param>
        /// <returns>The deserialized object.</returns>
        public static T XmlDeserializeFromFile<T>(string filePath)
        {
            T returnObj;
            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(T));

            using (System.IO.StreamReader stream = new System.IO.StreamReader(filePath))
            {
                returnObj = (T)serializer.Deserialize(stream);
            }
            return returnObj;
        }
        #endregion

        /// <summary>
        /// Uses serialization to clone an object. Only serializable members are copied.
        /// </summary> 
        /// <typeparam name="T">The type of object being copied.</typeparam>
        /// <param name="t">The object instance to copy.</param>
        /// <returns>The copied object.</returns>
        public static T XmlClone<T>(T t) where T : class
        {
            // Null is returned directly, because serializing it yields an empty string that cannot
            // be deserialized.
            if (t == null)
                return null;
            // Read back as the instance's own type, which it was written as.
            return (T)XmlDeserializeFromString(SerializationHelper.XmlSerializeToString(t), t.GetType());
        }

        #endregion

        #region Machine Binary Serialization

        /// <summary>
        /// Returns a binary of an object as byte type.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] BinarySerializeToByteArray(object obj)
        {
            // Every type in the object graph must be marked serializable, or
            // SerializationException is thrown.
            BinaryFormatter _formatter = new BinaryFormatter();
            using (MemoryStream _memoryStream = new MemoryStream())
            {
                _formatter.Serialize(_memoryStream, obj);
                // ToArray copies only the written bytes. GetBuffer would also return unused
                // capacity.
                return _memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Retrieves a generic object of the specified type that serialized in
        /// binary format into a byte array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="binString"></param>
        /// <returns></returns>
        public static T BinaryDeserializeFromByteArray<T>(byte[] binString)
        {
            // Throws InvalidCastException when the stored object is not a T.
            return (T)BinaryDeserializeFromByteArray(binString);
        }

        /// <summary>
        /// Retrieves an object that serialized in
        /// binary format into a byte array.
        /// </summary>
        /// <param name="binArray"></param>
        /// <returns></returns>
        public static object BinaryDeserializeFromByteArray(byte[] binArray)
        {
            BinaryFormatter _formatter = new BinaryFormatter();
            using (MemoryStream _memoryStream = new MemoryStream(binArray))
            {
                return _formatter.Deserialize(_memoryStream);
            }
        }

        #region Base64String Binary Serialization

        /// <summary>
        /// Returns a binary of an object as string type.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string BinarySerializeToBase64String(object obj)
        {
            byte[] _byteArray = SerializationHelper.BinarySerializeToByteArray(obj);
            string _resultString = Convert.ToBase64String(_byteArray);
            return _resultString;
        }

        /// <summary>
        /// Retrieves a generic object of the specified type that serialized in
        /// binary format into a string within a string variable.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public static T BinaryDeserializeFromBase64String<T>(string base64String)
        {
            return (T)BinaryDeserializeFromBase64String(base64String, typeof(T));
        }

        /// <summary>
        /// Retrieves an object that serialized in
        /// binary format into a string within a string variable.
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public static object BinaryDeserializeFromBase64String(string base64String, Type objType)
        {
            byte[] _byteArray = Convert.FromBase64String(base64String);
            return BinaryDeserializeFromByteArray(_byteArray);
        }

        #endregion

        #region Binary Files Serialization

        /// <summary>
        /// Serializes to a specific file.
        /// </summary>
        /// <typeparam name="T">The type to serialize.</typeparam>
        /// <param name="obj">The object to serialize.</param>
        /// <param name="filePath">The file to save to.</param>
        public static void BinarySerializeToFile<T>(T obj, string filePath)
        {
            // FileMode.Create truncates an existing file, so a shorter payload leaves no trailing
            // bytes behind.
            using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create))
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Serialize(stream, obj);
            }
        }

        /// <summary>
        /// Deserializes from a specific file.
        /// </summary>
        /// <typeparam name="T">The type to deserialize.</typeparam>
        /// <param name="filePath">The file to deserialize from.</param>
        /// <returns>The deserialized object.</returns>
        public static T BinaryDeserializeFromFile<T>(string filePath)
        {
            T returnObj;
            BinaryFormatter serializer = new BinaryFormatter();

            using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // The cast happens after the whole graph is read, so a type mismatch surfaces only
                // as InvalidCastException.
                returnObj = (T)serializer.Deserialize(stream);
            }

            return returnObj;
        }

        #endregion

        /// <summary>
        /// Uses serialization to clone an object. Only serializable members are copied.
        /// </summary> 
        /// <typeparam name="T">The type of object being copied.</typeparam>
        /// <param name="t">The object instance to copy.</param>
        /// <returns>The copied object.</returns>
        public static T Clone<T>(T t) where T : class
        {
            if (t == null)
                return null;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Serialize(stream, t);
                // Rewind after writing. Otherwise Deserialize starts at the end of the stream and
                // throws.
                stream.Position = 0L;
                // A deep copy of the whole graph, including private fields. References shared
                // inside the graph stay shared in the copy.
                return (T)serializer.Deserialize(stream);
            }
        }

        #endregion 
    }
}
