// Stand-in for Gardenor.Common.Helpers' XmlSerializeHelper, an outside library that is not in
// this repository: keeps objects in XML files with XmlSerializer.
using System;
using System.IO;
using System.Xml.Serialization;

namespace Gardenor.Common.Helpers
{
    public static class XmlSerializeHelper
    {
        /// <summary>
        /// Writes the object as its own runtime type: the file's root element names that type.
        /// </summary>
        public static void SaveToFile(object value, string fileName)
        {
            Save(value, value.GetType(), fileName);
        }

        /// <summary>
        /// Writes the object as the type it is declared as in the calling statement, so that
        /// LoadFromFile of that type reads it back whatever its runtime type (which the declared
        /// type must name with XmlInclude).
        /// </summary>
        public static void SaveToFileAsStatement<T>(T value, string fileName)
        {
            Save(value, typeof(T), fileName);
        }

        public static T LoadFromFile<T>(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        private static void Save(object value, Type type, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
                new XmlSerializer(type).Serialize(stream, value);
        }
    }
}
