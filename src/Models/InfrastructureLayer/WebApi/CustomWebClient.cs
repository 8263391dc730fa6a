/*
 * A WebClient whose requests time out after five seconds: GetWebRequest lets the base class build
 * each request and then sets its Timeout.
 */
using System;
using System.Net;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi
{
    /// <summary>
    /// 要求にタイムアウトを設定する <see cref="WebClient"/> です。
    /// </summary>
    public class CustomWebClient : WebClient
    {
        /// <summary>
        /// 要求のタイムアウト (ミリ秒)
        /// </summary>
        private const int TimeoutMilliseconds = 5000;

        /// <summary>
        /// 既定のインスタンスを作成します。
        /// </summary>
        public static CustomWebClient DefaultInstanceCreator()
        {
            // Returns a new client on every call.
            return new CustomWebClient();
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // When the base returns null, it is passed on unchanged with no timeout set.
            if (request != null)
            {
                request.Timeout = TimeoutMilliseconds;
            }
            return request;
        }
    }
}
