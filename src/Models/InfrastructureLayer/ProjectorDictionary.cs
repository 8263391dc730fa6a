/*
 * Maps product names to model information (series, resolution, light source and a firmware
 * version) for a fixed set of supported models, and gives a placeholder for any other name. Each
 * instance builds its own copy of the table.
 */
using System.Collections.Generic;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 投写機のモデル情報を管理します。
    /// </summary>
    /// <remarks>
    /// API 動作確認済み投写機のモデル情報は<see cref="ProjectorDictionary.dictionary" />  に格納されている。
    /// 若干操作が異なる場合があるため、必要に応じて ラッパー API 内での条件分岐が必要。
    /// </remarks>
    public class ProjectorDictionary
    {
        /// <summary>
        /// 投写機のモデル情報を管理するディクショナリ。
        /// </summary>
        /// <remarks>
        /// Key = 製品名, Value = モデル情報
        /// API 動作確認済み投写機のモデル情報を格納。
        /// </remarks>
        private Dictionary<string, ProjectorModelInfo> dictionary = new Dictionary<string, ProjectorModelInfo>
        {
            // ZA101 系
            { "WUX5800",     new ProjectorModelInfo(Series.ZA101, ResolutionType.Model2K, LightSource.Lamp, new ProjectorFirmVersion("01.010100")) },
            { "WUX6700",     new ProjectorModelInfo(Series.ZA101, ResolutionType.Model2K, LightSource.Lamp, new ProjectorFirmVersion("01.010100")) },
            { "WUX7500",     new ProjectorModelInfo(Series.ZA101, ResolutionType.Model2K, LightSource.Lamp, new ProjectorFirmVersion("01.010100")) },

            // ZA117 系
            { "WUX5800Z",    new ProjectorModelInfo(Series.ZA117, ResolutionType.Model2K, LightSource.Laser, new ProjectorFirmVersion("01.020200")) },
            { "WUX6600Z",    new ProjectorModelInfo(Series.ZA117, ResolutionType.Model2K, LightSource.Laser, new ProjectorFirmVersion("01.020200")) },
            { "WUX7000Z",    new ProjectorModelInfo(Series.ZA117, ResolutionType.Model2K, LightSource.Laser, new ProjectorFirmVersion("01.020200")) },

            // ZA120 系
            { "4K5020Z",     new ProjectorModelInfo(Series.ZA120, ResolutionType.Model4K, LightSource.Laser, new ProjectorFirmVersion("01.020100")) },
            { "4K6020Z",     new ProjectorModelInfo(Series.ZA120, ResolutionType.Model4K, LightSource.Laser, new ProjectorFirmVersion("01.020100")) },
            { "4K6021Z",     new ProjectorModelInfo(Series.ZA120, ResolutionType.Model4K, LightSource.Laser, new ProjectorFirmVersion("01.000000")) }
        };

        /// <summary>
        /// <see cref="MultiProjectionAutoAlignment.Models.InfrastructureLayer.ProjectorDictionary" /> のインスタンスを初期化します。
        /// </summary>
        public ProjectorDictionary()
        {
        }

        /// <summary>
        /// 製品名をキーにして対応する値を取得します。
        /// </summary>
        /// <param name="productName">製品名。</param>
        /// <returns>モデル情報もしくはモデル情報不明の場合は <see cref="Series.Unsupported" />、<see cref="ResolutionType.Unknown" />、
        /// <see cref="LightSource.Unknown" />、バージョン "00.000000" の <see cref="ProjectorFirmVersion" />でインスタンスを初期化した
        /// <see cref="MultiProjectionAutoAlignment.Models.InfrastructureLayer.ProjectorModelInfo" /> インスタンス。</returns>
        public ProjectorModelInfo GetProjectorInfo(string productName)
        {
            // Lookup uses the dictionary's default string comparison, which is exact and
            // case-sensitive, so "4k5020z" is not found; a null productName makes ContainsKey
            // throw ArgumentNullException.
            if (dictionary.ContainsKey(productName))
            {
                // Known names return the same shared ProjectorModelInfo object on every call.
                return dictionary[productName];
            }
            else
            {
                // Unknown names get a new object on each call. Its version string splits into
                // major "00" and minor "000000", both of which parse to 0 when compared.
                return new ProjectorModelInfo(Series.Unsupported,
                    ResolutionType.Unknown,
                    LightSource.Unknown,
                    new ProjectorFirmVersion("00.000000")); 
            }
        }
    }
}
