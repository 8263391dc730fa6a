namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// Pairs a user-command result code with its payload. Content has meaning only when IsOk is
    /// true.
    /// </summary>
    public class UserCommandResponse<TValue>
    {
        // 実行結果コード
        public UserCommandResponseCode ResponseCode
        {
            get;
            private set;
        }

        // パラメーター
        public TValue Content
        {
            get;
            private set;
        }

        public UserCommandResponse(UserCommandResponseCode responseCode, TValue content)
        {
            ResponseCode = responseCode;
            Content = content;
        }

        public bool IsOk
        {
            get
            {
                return (ResponseCode == UserCommandResponseCode.Ok);
            }
        }
    }
}
