/*
 * Deep-clones an object by serializing it into a memory stream, rewinding and deserializing a new
 * graph. The binary path needs every object in the graph to be marked serializable. The XML path
 * needs a public parameterless constructor and copies only public read/write members, so other
 * state is lost.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace System
{
    public static class DeepCopyExtension
    {
        public static T DeepCopy<T>(this T objectToCopy) where T : class // t : typelimitation
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(mStream, objectToCopy);
                // Rewinding is required, or Deserialize would start reading at the end of the
                // written data.
                mStream.Position = 0;
                var result = (T)binaryFormatter.Deserialize(mStream);

                mStream.Close();
                mStream.Dispose();

                return result;
            }
        }

        public static T DeepCopyUsingXml<T>(this T objectToCopy) where T : class // t : typelimitation
        {
            XmlSerializer xmlSerializer = null;
            MemoryStream memStream = new MemoryStream();
            // The serializer is built for the static type T, so the copy is read back as T.
            xmlSerializer = new XmlSerializer(typeof(T));

            xmlSerializer.Serialize(memStream, objectToCopy);
            memStream.Position = 0;
            var result = (T)xmlSerializer.Deserialize(memStream);

            memStream.Close();
            memStream.Dispose();
            return result;
        }
    }
}
