using System;
using System.IO;
using System.Xml.Serialization;

namespace Telerik.Libraries.Data
{
    /// <summary>
    /// Turns an object into XML and back.
    /// </summary>
    public static class XmlToObject<T>
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

        public static string Serialize(T value)
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Text that is not a serialized T gives the default of T.
        /// </summary>
        public static T Deserialize(string xml)
        {
            try
            {
                return (T)serializer.Deserialize(new StringReader(xml));
            }
            catch (InvalidOperationException)
            {
                return default(T);
            }
        }
    }
}
