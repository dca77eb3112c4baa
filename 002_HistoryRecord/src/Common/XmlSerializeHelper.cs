/*
 * Converts objects to and from XML text with XmlSerializer; serializing lets exceptions propagate,
 * while deserializing turns any failure into null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace HistoryRecord.Common
{
    public static class XmlSerializeHelper
    {
        /// <summary>
        /// XML序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string XmlSerialize<T>(T obj)
        {
            using (System.IO.StringWriter sw = new System.IO.StringWriter())
            {
                Type t = obj.GetType();
                // Uses the runtime type rather than T, so a derived instance serializes with its
                // own members; a null obj throws here.
                System.Xml.Serialization.XmlSerializer serializer = new
                    System.Xml.Serialization.XmlSerializer(obj.GetType());
                serializer.Serialize(sw, obj);
                // StringWriter still returns its buffered text after Close, so ToString below is
                // unaffected.
                sw.Close();

                return sw.ToString();
            }
        }

        /// <summary>
        /// XML反序列化
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DESerializer<T>(string strXML) where T : class
        {
            // Any failure, including a null strXML or malformed XML, is swallowed and reported as
            // null.
            try
            {
                using (System.IO.StringReader sr = new System.IO.StringReader(strXML))
                {
                    XmlSerializer xmldes = new XmlSerializer(typeof(T));
                    // The as cast returns null instead of throwing when the result is not a T.
                    return xmldes.Deserialize(sr) as T;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
