/*
 * Saves an object of type T as XML and reads it back with XmlSerializer, so T must be a type that
 * serializer can handle; Write and Read both use UTF-16 (Encoding.Unicode), so files written by
 * one match the other.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// クラスをXMLに保存/読み込みを行うクラス
    /// </summary>
    public static class XmlSerializerUtil
    {
        /// <summary>
        /// オブジェクトを指定したフルパスで保存します
        /// </summary>
        /// <typeparam name="T">保存するクラスの型</typeparam>
        /// <param name="filePath">フルパス</param>
        /// <param name="xmlObject">保存するオブジェクト</param>
        public static void Write<T>(string filePath, T xmlObject)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // false means an existing file is overwritten, not appended to.
            using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.Unicode))
            {
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps the serializer from adding
                // its default xsi and xsd declarations to the root element.
                namespaces.Add(string.Empty, string.Empty);
                serializer.Serialize(writer, xmlObject, namespaces);
            }
        }

        /// <summary>
        /// XMLを読み込んでオブジェクトを取得します
        /// </summary>
        /// <typeparam name="T">読み込むクラスの型</typeparam>
        /// <param name="filePath">フルパス</param>
        /// <returns>取得したオブジェクト</returns>
        public static T Read<T>(string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StreamReader reader = new StreamReader(filePath, System.Text.Encoding.Unicode))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
