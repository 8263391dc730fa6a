/*
 * Maps enum values to and from the Id of the UserCommandParameterIdAttribute on each enum member,
 * found by reflection on the member named by the value; parsing scans every value and ignores
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// enum型の拡張メソッドを保持するExtensionクラス
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// このドライバのユーザコマンドのパラメータIDを文字列に変換して返す
        /// </summary>
        /// <param name="value">enum値</param>
        /// <returns>変換後の文字列</returns>
        public static string ToUserCommandParameterIdString(this Enum value)
        {
            // Returns null when the member has no such attribute; SingleOrDefault throws if more
            // than one is found.
            return value.GetAttribute<UserCommandParameterIdAttribute>().SingleOrDefault()?.Id;
        }

        private static IEnumerable<T> GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            // A value that is not a named member, such as a cast number, has no member under its
            // ToString name, so the array is empty and First throws.
            var memberInfo = type.GetMember(value.ToString());
            var attributes = memberInfo.First<MemberInfo>().GetCustomAttributes(typeof(T), false);

            return attributes.Select(attr => (T)attr);
        }

        /// <summary>
        /// 文字列をパースしてユーザコマンドのパラメータIDに対応するenum値を返す
        /// </summary>
        /// <typeparam name="T">enum型</typeparam>
        /// <param name="id">文字列</param>
        /// <returns>変換結果。変換に失敗した場合はnull</returns>
        public static T? TryParseUserCommandParameterId<T>(this string id) where T : struct, Enum
        {
            if (string.IsNullOrEmpty(id)) { return null; }

            var values = Enum.GetValues(typeof(T));

            foreach (T value in values)
            {
                var cmpId = value.ToUserCommandParameterIdString();
                if (string.Compare(id, cmpId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return value;
                }
            }

            return null;
        }
    }
}
