/*
 * Wraps XmlSerializer to write any object to an XML string and read it back; a new serializer for
 * T is built on every call.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Zenveza.Api
{
    /// <summary>
    /// XmlSerializer round trip of an object to and from a string.
    /// </summary>
    public static class XmlUtils
    {
        public static string XmlSerialize<T>(T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T XmlDeserialize<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                // The result is cast to T, the same type the serializer was built for.
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
