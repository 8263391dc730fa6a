using System;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// Factoryコマンドの送信で発生する例外。
    /// </summary>
    [Serializable]
    public class FactoryCommandException : Exception
    {
        /// <summary>
        /// 例外が発生した投写機の IP アドレスを取得します。
        /// </summary>
        /// <value>例外が発生した投写機の IP アドレス。</value>
        public IPAddress ProjectorIPAddress { get; private set; }

        /// <summary>
        /// <see cref="FactoryCommandException()"/> のインスタンスを初期化します。
        /// </summary>
        public FactoryCommandException()
        {

        }

        /// <summary>
        /// 例外が発生した投写機の IP アドレスとエラーメッセージを指定して、 <see cref="FactoryCommandException"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="iPAddress">例外が発生した投写機の IP アドレス。</param>
        /// <param name="message">エラーメッセージ。</param>
        public FactoryCommandException(IPAddress iPAddress, string message)
            : base(message)
        {
            ProjectorIPAddress = iPAddress;
        }

        /// <summary>
        /// 例外が発生した投写機の IP アドレスとエラーメッセージと原因となる例外を指定して、 <see cref="FactoryCommandException"/> を初期化します。
        /// </summary>
        /// <param name="iPAddress">例外が発生した投写機の IP アドレス。</param>
        /// <param name="message">エラーメッセージ。</param>
        /// <param name="innerException">原因となる <see cref="Exception"/>。</param>
        public FactoryCommandException(IPAddress iPAddress, string message, Exception innerException)
            : base(message, innerException)
        {
            ProjectorIPAddress = iPAddress;
        }

        /// <summary>
        /// 逆シリアライズ化したデータから、 <see cref="FactoryCommandException"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="info">オブジェクトに関するシリアル化済みデータを保持している <see cref="SerializationInfo"/>。</param>
        /// <param name="context">転送元または転送先についてのコンテキスト情報を格納している <see cref="StreamingContext"/> 構造体。</param>
        /// <exception cref="SerializationException">クラス名が null であるか、または HResult が 0 である場合。</exception>
        protected FactoryCommandException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the value stored under the same key in GetObjectData; both names must
            // stay in step or deserialization fails.
            ProjectorIPAddress = info.GetValue("ProjectorIPAddress", typeof(IPAddress)) as IPAddress;
        }

        /// <summary>
        /// Adds the IP address to the serialized data so it survives a serialize and deserialize
        /// round trip.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The key text must match the one read in the deserializing constructor.
            info.AddValue("ProjectorIPAddress", ProjectorIPAddress);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Globalization", "CA1303:ローカライズ パラメーターとして渡される文字列を Resources テーブルから取得してください。")]
        private static string GenerateMessageFromIPAddress(IPAddress ipaddress)
        {
            // The message always names "DrawPatternException", whatever the exception type; a null
            // address gives an empty address part.
            return string.Format(CultureInfo.InvariantCulture, "{0} throwed from {1}.", "DrawPatternException", ipaddress);
        }

        /// <summary>
        /// 例外が発生した投写機の IP アドレスを指定して、<see cref="FactoryCommandException"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="ipaddress">例外が発生した投写機の IP アドレス。</param>
        /// <exception cref="ArgumentNullException"><paramref name="ipaddress"/> が <see langword="null"/> であるときにスローされます。</exception>
        public FactoryCommandException(IPAddress ipaddress)
            : base(GenerateMessageFromIPAddress(ipaddress))
        {
            // The message has already been built by the base constructor call, so this check runs
            // after that call.
            if (ipaddress == null)
            {
                throw new ArgumentNullException(nameof(ipaddress));
            }
            ProjectorIPAddress = ipaddress;
        }

        /// <summary>
        /// 例外が発生した投写機の IP アドレスと原因となる例外を指定して、 <see cref="FactoryCommandException"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="ipaddress">例外が発生した投写機の IP アドレス。</param>
        /// <param name="innerException">原因となる <see cref="Exception"/>。</param>
        /// <exception cref="ArgumentNullException"><paramref name="ipaddress"/> が <see langword="null"/> であるときにスローされます。</exception>
        public FactoryCommandException(IPAddress ipaddress, Exception innerException)
            : base(GenerateMessageFromIPAddress(ipaddress), innerException)
        {
            if (ipaddress == null)
            {
                throw new ArgumentNullException(nameof(ipaddress));
            }
            ProjectorIPAddress = ipaddress;
        }
    }
}
