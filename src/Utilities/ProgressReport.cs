/*
 * Maps a sub-task's progress onto a slice of an overall 0–100 scale and forwards it to a shared
 * IProgress<int>. A report covers MinPercentage to MaxPercentage. Update and Report take a local
 * percentage from 0 to 100, scale it into that slice, log it and report the integer result.
 * CreateSubProgressReport nests slices by passing the same IProgress<int> down, so every level
 * reports to one target.
 */
using MultiProjectionAutoAlignment.Logger;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// プログレスチャージを行うUltilityクラス
    /// </summary>
    public class ProgressReport : IProgress<int>
    {
        #region private members

        /// <summary>
        /// ロガーインスタンス
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// 進捗の最小値
        /// </summary>
        private double MinPercentage { get; }

        /// <summary>
        /// 進捗の最大値
        /// </summary>
        private double MaxPercentage { get; }

        /// <summary>
        /// プログレスチャージクラスのインスタンス
        /// </summary>
        private IProgress<int> ProgressInstance { get; }

        #endregion

        #region public properties(デバッグ用)

        /// <summary>
        /// 進捗の最小値(デバッグ用)
        /// </summary>
        public double DebugMinPercentage
        {
            get { return MinPercentage; }
        }

        /// <summary>
        /// 進捗の最大値(デバッグ用)
        /// </summary>
        public double DebugMaxPercentage
        {
            get { return MaxPercentage; }
        }

        /// <summary>
        /// プログレスチャージクラスのインスタンス(デバッグ用)
        /// </summary>
        public IProgress<int> DebugProgressInstance
        {
            get { return ProgressInstance; }
        }

        #endregion

        #region constructor

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="progressStart">進捗の最小値</param>
        /// <param name="progressEnd">進捗の最大値</param>
        /// <param name="progress">プログレスチャージクラスのインスタンス</param>
        public ProgressReport(double progressStart, double progressEnd, IProgress<int> progress,
            [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLine = -1)
        {
            // Each bound must be finite and within 0–100 after truncation to two decimals, and
            // start may not exceed end; equal bounds give a report that always yields the same
            // value.
            if (!IsValidPersentage(progressStart))
            {
                throw new ArgumentOutOfRangeException(nameof(progressStart));
            }
            if (!IsValidPersentage(progressEnd))
            {
                throw new ArgumentOutOfRangeException(nameof(progressEnd));
            }
            if (progressStart > progressEnd)
            {
                throw new ArgumentException("progressStart > progressEnd");
            }


            _logger = LoggerFactory.GetLoggerInstance();

            MinPercentage = progressStart;
            MaxPercentage = progressEnd;
            ProgressInstance = progress
                ?? throw new ArgumentNullException(nameof(progress));


            _logger.LogDebug(string.Format(CultureInfo.InvariantCulture, "Create ProgressReport[{0}, {1}]", MinPercentage, MaxPercentage), callerName, callerFilePath, callerLine);
        }

        #endregion

        #region public methods

        /// <summary>
        /// サブプログレスレポートを生成する
        /// </summary>
        /// <param name="progressStart">進捗の最小値</param>
        /// <param name="progressEnd">進捗の最大値</param>
        /// <returns>生成されたプログレスレポート</returns>
        public ProgressReport CreateSubProgressReport(double progressStart,
            double progressEnd)
        {
            // Sub bounds are relative to this report's slice: on a 20–60 report,
            // CreateSubProgressReport(50, 100) gives 20 + 40 × 0.5 = 40 and 20 + 40 × 1.0 = 60.
            double subMinPercentage = MinPercentage +
                (MaxPercentage - MinPercentage) * (progressStart / 100);

            double subMaxPercentage = MinPercentage +
                (MaxPercentage - MinPercentage) * (progressEnd / 100);

            // No caller arguments are passed, so the creation log names CreateSubProgressReport in
            // this file as the caller; the computed bounds still pass through the constructor's
            // checks.
            return new ProgressReport(subMinPercentage, subMaxPercentage, ProgressInstance);
        }

        /// <summary>
        /// 進捗状況を更新する
        /// </summary>
        /// <param name="percentage">現在の進捗値</param>
        public void Update(double percentage, string msg,
            [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLine = -1)
        {
            if (!IsValidPersentage(percentage))
            {
                throw new ArgumentOutOfRangeException(nameof(percentage));
            }

            // The cast truncates: Update(25) on a 40–60 report gives 40 + 20 × 0.25 = 45, and a
            // scaled value of 45.9 would also report 45.
            int progress = (int)(MinPercentage + (MaxPercentage - MinPercentage) * (percentage / 100));

            string progressMsg = string.Format(CultureInfo.InvariantCulture, "[progress: {0}] {1}", progress, msg);
            _logger.LogDebug(progressMsg, callerName, callerFilePath, callerLine);
            ProgressInstance.Report(progress);
        }

        /// <summary>
        /// <see cref="IProgress{T}"/> として渡された時の進捗報告。<see cref="Update"/> と同じ範囲変換を行う
        /// </summary>
        /// <param name="value">現在の進捗値(0～100)</param>
        public void Report(int value)
        {
            // Routes plain IProgress<int> callers through the same scaling, so a value outside
            // 0–100 throws ArgumentOutOfRangeException; the log shows Report as the caller.
            Update(value, string.Empty);
        }

        /// <summary>
        /// パーセンテージが0.00%～100.00%の間の範囲なのかを判定する
        /// </summary>
        /// <param name="percentage">判定対象値</param>
        /// <returns>0.00%～100.00%の間の範囲ならtrue</returns>
        private static bool IsValidPersentage(double percentage)
        {
            if (double.IsInfinity(percentage)) { return false; }

            if (double.IsNaN(percentage)) { return false; }

            // Truncating to two decimals accepts values just past the ends: 100.004 becomes 100.00
            // and passes, 100.01 fails, and -0.004 truncates to negative zero, which also counts
            // as in range.
            double truncatePercentage = Math.Truncate(percentage * 100.0) / 100.0;

            return 0.0 <= truncatePercentage && truncatePercentage <= 100.0;
        }

        #endregion
    }
}
