/*
 * Serializes objects to and from JSON with DataContractJsonSerializer, so the types must be ones
 * it can handle. Both string methods work through an in-memory stream. SerializeToString calls
 * SerializeToStream and decodes the bytes as UTF-8, and DeserializeFromString encodes the text as
 * UTF-8 and calls Deserialize. Only SerializeToStream chooses between compact and indented output.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// JSONのシリアライズ/デシリアライズを行うUtilityクラス
    /// </summary>
    public static class JsonSerializer
    {
        /// <summary>
        /// インスタンスをstreamにJSON形式でシリアライズする
        /// </summary>
        /// <typeparam name="T">インスタンスの型</typeparam>
        /// <param name="instance">シリアライズするインスタンス</param>
        /// <param name="stream">出力先streamオブジェクト</param>
        public static void Serialize<T>(T instance, Stream stream)
        {
            // Compact output; the caller keeps ownership of the stream, which stays open.
            SerializeToStream(instance, stream, false);
        }

        /// <summary>
        /// インスタンスをstreamにJSON形式でシリアライズする
        /// </summary>
        /// <typeparam name="T">インスタンスの型</typeparam>
        /// <param name="instance">シリアライズするインスタンス</param>
        /// <param name="stream">出力先streamオブジェクト</param>
        /// <param name="format">整形するならtrue</param>
        public static void SerializeToStream<T>(T instance, Stream stream, bool format)
        {
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            if (stream == null) { throw new ArgumentNullException(nameof(stream)); }

            if (format)
            {
                // ownsStream is false, so disposing the JSON writer does not close the caller's
                // stream; indent is true with two spaces per level.
                using (XmlDictionaryWriter xmlWriter =
                    JsonReaderWriterFactory.CreateJsonWriter(stream, Encoding.UTF8, false, true, "  "))
                {
                    var settings = new DataContractJsonSerializerSettings();
                    // Only this indented path writes dictionaries as plain JSON objects like
                    // {"a":1}. The compact path and Deserialize use the default settings, which
                    // represent a dictionary as an array of Key and Value entries.
                    settings.UseSimpleDictionaryFormat = true;
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), settings);
                    serializer.WriteObject(xmlWriter, instance);
                    xmlWriter.Flush();
                }
            }
            else
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                serializer.WriteObject(stream, instance);
            }
        }

        /// <summary>
        /// インスタンスをJSON形式のstringにシリアライズする
        /// </summary>
        /// <typeparam name="T">インスタンスの型</typeparam>
        /// <param name="instance">シリアライズするインスタンス</param>
        /// <returns>シリアライズしたJSON形式のstring</returns>
        public static string SerializeToString<T>(T instance)
        {
            return SerializeToString(instance, false);
        }

        /// <summary>
        /// インスタンスをJSON形式のstringにシリアライズする
        /// </summary>
        /// <typeparam name="T">インスタンスの型</typeparam>
        /// <param name="instance">シリアライズするインスタンス</param>
        /// <param name="format">整形するならtrue</param>
        /// <returns>シリアライズしたJSON形式のstring</returns>
        public static string SerializeToString<T>(T instance, bool format)
        {
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }

            using (var memoryStream = new MemoryStream())
            {
                SerializeToStream(instance, memoryStream, format);
                // ToArray copies the whole buffer regardless of the stream position, so no rewind
                // is needed after writing.
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// JSON形式のstreamをインスタンスにデシリアライズする
        /// </summary>
        /// <typeparam name="T">デシリアライズ対象の型</typeparam>
        /// <param name="stream">JSON形式のstreamオブジェクト</param>
        /// <returns>デシリアライズされたインスタンス</returns>
        public static T Deserialize<T>(Stream stream) where T : class
        {
            if (stream == null) { throw new ArgumentNullException(nameof(stream)); }

            var serializer = new DataContractJsonSerializer(typeof(T));
            try
            {
                // Reads from the stream's current position; the stream is left open for the caller
                // to dispose.
                return (T)serializer.ReadObject(stream);
            }
            catch (SerializationException)
            {
                // A SerializationException, which the serializer raises for input it cannot read
                // into T, yields null; other exception types still propagate.
                return null;
            }
        }

        /// <summary>
        /// JSON形式のstringをインスタンスにデシリアライズする
        /// </summary>
        /// <typeparam name="T">デシリアライズ対象の型</typeparam>
        /// <param name="json">JSON形式のstring</param>
        /// <returns>デシリアライズされたインスタンス</returns>
        public static T DeserializeFromString<T>(string json) where T : class
        {
            if (json == null) { throw new ArgumentNullException(nameof(json)); }
            // Null was handled above, so only the empty string reaches this FormatException; a
            // whitespace-only string goes on to Deserialize.
            if (string.IsNullOrEmpty(json)) { throw new FormatException(nameof(json)); }

            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return Deserialize<T>(ms);
            }
        }
    }
}
