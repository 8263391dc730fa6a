/*
 * Defines the exception for a failed automatic alignment, optionally naming the projector at fault
 * by its IP address.
 */
using System;
using System.Net;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 自動補正に失敗したことを表す例外。
    /// 原因のプロジェクターが分かる場合は、その IP アドレスを持つ(<see cref="AppExceptionManager"/> がメッセージに付ける)。
    /// </summary>
    public class AutoAlignmentException : Exception
    {
        /// <summary>
        /// 原因のプロジェクターの IP アドレス。分からない場合は null
        /// </summary>
        public IPAddress ProjectorIPAddress { get; private set; }

        /// <summary>
        /// Constructors without a projector leave ProjectorIPAddress null.
        /// </summary>
        public AutoAlignmentException(string message) : base(message) { }

        public AutoAlignmentException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// A null projector is accepted and gives a null address, the same as the message-only
        /// constructor.
        /// </summary>
        public AutoAlignmentException(Projector projector, string message) : base(message)
        {
            ProjectorIPAddress = projector?.ProjectorIPAddress;
        }
    }
}
