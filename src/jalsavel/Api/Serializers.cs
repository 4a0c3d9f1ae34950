/*
 * Converts objects to and from JSON through Json.NET, and to and from UTF-8 XML strings through
 * XmlSerializer. APIConfiguration uses the JSON pair for request bodies and replies, while the XML
 * pair works through an in-memory stream.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace jalsavel.Api
{
    public class Serializers
    {
        #region JSON

        public static T FromJSON<T>(string json)
        {
            var result = JsonConvert.DeserializeObject<T>(json);
            return result;
        }

        public static string ToJSON<T>(T objectDto)
        {
            string result = JsonConvert.SerializeObject(objectDto);
            return result;
        }

        #endregion

        #region XML
        public static string SerializeXML<T>(T obj)
        {
            string result = string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                // Uses the runtime type, so a derived object is written with its own members; a
                // null obj throws here.
                XmlSerializer ser = new XmlSerializer(obj.GetType());
                ser.Serialize(ms, obj);

                // The whole serialized stream is decoded as UTF-8 into a single string.
                result = Encoding.UTF8.GetString(ms.ToArray());
            }

            return result;
        }

        public static T DeserializeXML<T>(string input)
        {
            T result = default(T);
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(input)))
            {
                // Uses typeof(T), unlike SerializeXML, so the input's root element must match T
                // itself.
                XmlSerializer ser = new XmlSerializer(typeof(T));
                result = (T)ser.Deserialize(ms);
            }

            return result;
        }
        #endregion
    }
}
