/*
 * Attaches one parameter ID string to an enum field. At most one is allowed per field, and the ID
 * is stored as given.
 */
using System;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// ユーザーコマンドで列挙値を表すパラメータIDを指定します。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class UserCommandParameterIdAttribute : Attribute
    {
        /// <summary>
        /// パラメータID (例: "ON", "4CNR")
        /// </summary>
        public string Id { get; }

        public UserCommandParameterIdAttribute(string id)
        {
            this.Id = id;
        }
    }
}
