/*
 * Splits a firmware version string at its single dot into major and minor text, and compares two
 * versions numerically, major part first.
 */
using System;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// ファームウェアのバージョンを管理します。
    /// </summary>
    public class ProjectorFirmVersion
    {
        /// <summary>
        /// 現ファームウェアのメジャーバージョンを取得します。
        /// </summary>
        public string MajorVersion {get; private set;}

        /// <summary>
        /// 現ファームウェアのマイナーバージョンを取得します。
        /// </summary>
        public string MinorVersion { get; private set; }

        /// <summary>
        /// 現ファームウェアのバージョンで、 <see cref="MultiProjectionAutoAlignment.Models.InfrastructureLayer.ProjectorFirmVersion" /> のインスタンスを
        /// 初期化します。
        /// </summary>
        /// <param name="version">バージョン番号。</param>
        public ProjectorFirmVersion(string version)
        {
            // Exactly one dot is required: "01.020200" gives "01" and "020200", while "1.2.3" or
            // "12" throws ArgumentException whose message is the parameter name; a null version
            // throws NullReferenceException.
            string[] version_parts = version.Split('.');

            // 現ファームウェアのバージョンは「メジャーバージョン.マイナーバージョン」の形式。
            if (version_parts.Length != 2)
            {
                throw new ArgumentException(nameof(version));
            }

            this.MajorVersion = version_parts[0];
            this.MinorVersion = version_parts[1];
        }

        /// <summary>
        /// 比較対象のファームウェアバージョンより 新しいかどうかを取得します。
        /// </summary>
        /// <param name="projectorFirmVersion">比較対象のファームウェアバージョン。</param>
        /// <returns>
        /// 現ファームウェアバージョンが 比較対象のファームウェアバージョンより 新しければ true。さもなくば false。
        /// </returns>
        public bool IsNewerThan(ProjectorFirmVersion projectorFirmVersion)
        {
            int iMajorVersion, iRequiredMajorVersion;

            // The TryParse results are ignored, so a part that is not a number counts as 0.
            int.TryParse(this.MajorVersion, out iMajorVersion);
            int.TryParse(projectorFirmVersion.MajorVersion, out iRequiredMajorVersion);

            if (iMajorVersion > iRequiredMajorVersion)
            {
                return true;
            }
            else if (iMajorVersion < iRequiredMajorVersion)
            {
                return false;
            }

            int iMinorVersion, iRequiredMinorVersion;

            int.TryParse(this.MinorVersion, out iMinorVersion);
            int.TryParse(projectorFirmVersion.MinorVersion, out iRequiredMinorVersion);

            // Leading zeros disappear when parsing, so minor "020100" against "020200" compares
            // 20100 with 20200 and gives false. Equal versions return true, so the result means
            // "at least as new as".
            if (iMinorVersion >= iRequiredMinorVersion)
            {
                return true;
            }

            return false;
        }
    }
}
