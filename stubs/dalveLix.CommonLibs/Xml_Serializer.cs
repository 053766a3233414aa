// Stand-in for dalveLix.CommonLibs' Xml_Serializer, an outside library that is not in this
// repository: keeps an object in an XML file with XmlSerializer.
using System;
using System.IO;
using System.Xml.Serialization;

namespace dalveLix.CommonLibs
{
    public static class Xml_Serializer
    {
        /// <summary>
        /// Writes obj to the file, replacing what it held.
        /// </summary>
        public static void serialize_to_xml(string path, object obj)
        {
            using (FileStream stream = new FileStream(path, FileMode.Create))
                new XmlSerializer(obj.GetType()).Serialize(stream, obj);
        }

        /// <summary>
        /// Reads an object of the given type from the file.
        /// </summary>
        public static object deserialize_from_xml(string path, Type type)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                return new XmlSerializer(type).Deserialize(stream);
        }
    }
}
