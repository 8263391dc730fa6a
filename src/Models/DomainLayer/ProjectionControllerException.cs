/*
 * Exception that carries the IP address of the projector an operation failed on, so the failure
 * can be tied to a device.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System;
using System.Net;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// プロジェクターコントローラーでプロジェクターの操作に失敗したときの例外。
    /// </summary>
    [Serializable]
    public class ProjectionControllerException : Exception
    {
        /// <summary>
        /// 例外が発生した投写機の IP アドレスを取得します。
        /// </summary>
        public IPAddress ProjectorIPAddress { get; private set; }

        /// <summary>
        /// 例外が発生した投写機とエラーメッセージを指定して、インスタンスを初期化します。
        /// </summary>
        /// <param name="projector">例外が発生した投写機</param>
        /// <param name="message">エラーメッセージ</param>
        public ProjectionControllerException(Projector projector, string message)
            : base(message)
        {
            // A null projector leaves the address null rather than throwing.
            ProjectorIPAddress = projector?.ProjectorIPAddress;
        }
    }
}
