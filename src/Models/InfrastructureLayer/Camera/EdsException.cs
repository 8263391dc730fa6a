using System;
using System.Runtime.Serialization;

using static EdsdkLib.Edsdk;


namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    /// <summary>
    /// 例外(Canon EDSDKライブラリ型)
    /// </summary>
    [Serializable]
    public class EdsException : System.Exception
    {
        #region プロパティ(公開)

        /// <summary>
        /// SDK result code carried by this exception. The constructors without a code parameter
        /// leave it at the enum's default value.
        /// </summary>
        public EdsError Code { get; private set; }

        #endregion


        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// 引数なし
        /// </summary>
        public EdsException() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public EdsException(string message) : base(message) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="innerException">内部例外</param>
        public EdsException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">処理結果コード</param>
        public EdsException(EdsError code) { Code = code; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">処理結果コード</param>
        /// <param name="message">エラーメッセージ</param>
        public EdsException(EdsError code, string message) : base(message) { Code = code; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info">シリアル化情報</param>
        /// <param name="context">ストリーミングコンテキスト</param>
        protected EdsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This reads the "Code" entry that GetObjectData writes. The key string and its type
            // must stay the same in both places, or deserialization will throw.
            Code = (EdsError)info.GetValue("Code", typeof(EdsError));
        }
        #endregion


        #region メソッド(公開)

        /// <summary>
        /// シリアル化情報に例外のデータを設定します
        /// </summary>
        /// <param name="info">シリアル化情報</param>
        /// <param name="context">ストリーミングコンテキスト</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data goes in first so that Message and the inner exception survive a round
            // trip. Only after that is the extra code added.
            base.GetObjectData(info, context);
            info.AddValue("Code", Code);
        }

        #endregion
    }
}
