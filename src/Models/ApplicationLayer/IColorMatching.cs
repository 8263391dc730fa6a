/*
 * Declares the colour-matching workflow for a set of projectors: projecting solid rasters,
 * checking a reference white, measuring output with a camera, running the adjustment, and handling
 * per-projector tweak parameters kept in directories and binary files. Several calls come in
 * pairs, CheckReferenceWhiteStart with CheckReferenceWhiteEnd and RasterProjectionByCmtx with
 * RasterProjectionOff. HasLabelImages depends on RunMeasurementAsync having run. Both long steps
 * report integer progress, but only the measurement takes a cancellation token.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera;
using MultiProjectionAutoAlignment.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;
using MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    public interface IColorMatching
    {
        /// <summary>
        /// 差分補正の前の白基準値のチェック開始
        /// </summary>
        /// <param name="projectors"></param>
        /// <param name="targetProjectorId"></param>
        /// <param name="isUserSettingMode"></param>
        void CheckReferenceWhiteStart(Projector[] projectors, int targetProjectorId, double red, double green, double blue, bool isUserSettingMode);

        /// <summary>
        /// 差分補正の前の白基準値のチェック終了
        /// </summary>
        /// <param name="projectors"></param>
        void CheckReferenceWhiteEnd(Projector[] projectors);

        /// <summary>
        /// 補正前のラスタ表示
        /// </summary>
        /// <param name="projector"></param>
        /// <param name="type"></param>
        void RasterProjectionByCmtx(Projector projector, RasterProjectionType type);

        /// <summary>
        /// ラスタ表示を解除する(黒ラスタ表示に戻す)
        /// </summary>
        /// <param name="projector"></param>
        void RasterProjectionOff(Projector projector);

        /// <summary>
        /// Three getters return a target's TweakParam from three sources: the adjust-output
        /// directory, the last-saved directory and the set directory.
        /// </summary>
        TweakParam GetTweakParamFromAdjustOutputDir(int targetId);

        TweakParam GetTweakParamFromLastSavedDir(int targetId);

        TweakParam GetTweakParamFromSetDir(int targetId);

        /// <summary>
        /// After the three projector arguments come thirteen numbers: brightness, a white
        /// red/green/blue triple, then three triples for the red, green and blue primaries, each
        /// ordered red, green, blue.
        /// </summary>
        void RunTweak(Projector targetProjector, int projectorNum, int projectorId, double brightness, double whiteRed,
            double whiteGreen, double whiteBlue, double redRed, double redGreen, double redBlue, double greenRed,
            double greenGreen, double greenBlue, double blueRed, double blueGreen, double blueBlue);

        void SaveTweakParam(Projector[] projectors);

        /// <summary>
        /// SaveSingleTweakParam, ResetTweakParam and DefaultTweakParam act on one projector given
        /// as both object and id; SaveTweakParam and RefreshTweakParam take the whole array.
        /// </summary>
        void SaveSingleTweakParam(Projector targetProjector, int projectorId);

        void ResetTweakParam(Projector targetProjector, int projectorId);

        void DefaultTweakParam(Projector targetProjector, int projectorId);

        void RefreshTweakParam(Projector[] projectors);

        /// <summary>
        /// The overloads without a path leave the location to the implementation; the bool reports
        /// success.
        /// </summary>
        bool TweakDataSaveToBinaryFile(Projector[] projectors);

        bool TweakDataSaveToBinaryFile(Projector[] projectors, string filePath);

        void SetTweakParamFromBinaryFile(Projector targetProjector, int projectorNum, int projectorId, bool isChangeAdjustOutput);

        LastProjectorConfiguration LoadProjectorsFromBinaryFile();

        LastProjectorConfiguration LoadProjectorsFromBinaryFile(string filePath);

        bool ChangeTweakBinaryFile(LastProjectorConfiguration lastProjectorConfiguration, bool isChangeAdjustOutput);

        /// <summary>
        /// Whether a measurement has left the label pictures that the preview of the picture areas is made from.
        /// </summary>
        bool HasLabelImages { get; }

        /// <summary>
        /// 指定されたプロジェクタの投影輝度を計測する
        /// </summary>
        /// <param name="projectors"></param>
        /// <param name="camera"></param>
        /// <param name="progress"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task RunMeasurementAsync(Projector[] projectors, ICamera camera, Progress<int> progress, CancellationToken ct);

        Task RunAdjustAsync(Projector[] projectors, int targetProjectorId, bool isBrightnessMode, bool isUserSettingMode, double red, double green, double blue, Progress<int> progress);
    }

    /// <summary>
    /// The interface's methods take the bool isUserSettingMode rather than this enum; Auto is 0 and
    /// UserSetting is 1.
    /// </summary>
    public enum ReferenceWhiteMode
    {
        Auto = 0,
        UserSetting = 1,
    }
}
