/*
 * Keeps one parameter-backup strategy per auto-alignment mode and forwards each store or restore
 * call to whichever strategy is selected. The selection starts at the do-nothing backup and
 * changes only through SwitchMode, which maps the mode via GetInstance. Store and restore calls
 * all go to the current selection, so switching modes between StoreParameter and a restore call
 * sends the restore to a different instance than the one that stored.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    public class ProjectorParameterBackup
    {
        /// <summary>
        /// Always holds a reference to one of the four fields below, so mode checks can compare
        /// references.
        /// </summary>
        private ITemporaryParameterBackup _parameterBackup { get; set; }
        private ITemporaryParameterBackup _doNothingParameterBackup;
        private ITemporaryParameterBackup _stackFourCornerParameterBackup;
        private ITemporaryParameterBackup _stackSpecifiedParameterBackup;
        private ITemporaryParameterBackup _tileParameterBackup;
        public bool IsNone => _parameterBackup == _doNothingParameterBackup;
        public ProjectorParameterBackup()
        {
            _doNothingParameterBackup = new TemporaryDoNothingParameterBackup();
            _stackFourCornerParameterBackup = new TemporaryStackParameterBackup();
            // A second, separate instance of the same type keeps StackSpecified distinguishable
            // from StackFourCorner in the reference comparisons made by IsNone and DebugGetMode.
            _stackSpecifiedParameterBackup = new TemporaryStackParameterBackup();
            _tileParameterBackup = new TemporaryTileParameterBackup();
            _parameterBackup = GetInstance(AutoAlignmentMode.None);
        }
        /// <summary>
        /// If one object is passed for several modes, DebugGetMode reports the first match in its
        /// check order; for example, sharing an instance between StackFourCorner and Tile reports
        /// StackFourCorner.
        /// </summary>
        public ProjectorParameterBackup(
            ITemporaryParameterBackup doNothingParameterBackup,
            ITemporaryParameterBackup stackFourCornerParameterBackup,
            ITemporaryParameterBackup stackSpecifiedParameterBackup,
            ITemporaryParameterBackup tileParameterBackup)
        {
            _doNothingParameterBackup = doNothingParameterBackup ?? throw new ArgumentNullException(nameof(doNothingParameterBackup));
            _stackFourCornerParameterBackup = stackFourCornerParameterBackup ?? throw new ArgumentNullException(nameof(stackFourCornerParameterBackup));
            _stackSpecifiedParameterBackup = stackSpecifiedParameterBackup ?? throw new ArgumentNullException(nameof(stackSpecifiedParameterBackup));
            _tileParameterBackup = tileParameterBackup ?? throw new ArgumentNullException(nameof(tileParameterBackup));
            _parameterBackup = GetInstance(AutoAlignmentMode.None);
        }
        public void SwitchMode(AutoAlignmentMode mode)
            => _parameterBackup = GetInstance(mode);
        private ITemporaryParameterBackup GetInstance(AutoAlignmentMode mode)
        {
            switch (mode)
            {
                case AutoAlignmentMode.StackFourCorner: return _stackFourCornerParameterBackup;
                case AutoAlignmentMode.StackSpecified: return _stackSpecifiedParameterBackup;
                case AutoAlignmentMode.Tile: return _tileParameterBackup;
                case AutoAlignmentMode.None: return _doNothingParameterBackup;
                // Values outside the enum, such as (AutoAlignmentMode)99, fall back to the
                // do-nothing backup rather than throwing.
                default: return _doNothingParameterBackup;
            }
        }
        public AutoAlignmentMode DebugGetMode()
        {
            // Checks run in a fixed order and return on the first reference match.
            if (_parameterBackup == _stackFourCornerParameterBackup) { return AutoAlignmentMode.StackFourCorner; }
            else if (_parameterBackup == _stackSpecifiedParameterBackup) { return AutoAlignmentMode.StackSpecified; }
            else if (_parameterBackup == _tileParameterBackup) { return AutoAlignmentMode.Tile; }
            else if (_parameterBackup == _doNothingParameterBackup) { return AutoAlignmentMode.None; }
            // Reached only when the current selection matches none of the four stored references.
            throw new InvalidOperationException("上記のいずれでもありませんでした。");
        }
        /// <summary>
        /// 自動調整用処理の初めに記録しておく。
        /// アプリケーション終了時に状態を元に戻す。
        /// </summary>
        public void StoreParameter(IEnumerable<Projector> projectors) => _parameterBackup.StoreParameter(projectors);
        /// <summary>
        /// アプリケーション終了時に状態を元に戻す。
        /// </summary>
        public void RestoreParameterAtExit(ProgressReport progressReport, CancellationToken ct)
        {
            // Only the progress report is null-checked here; the cancellation token is passed
            // through as given.
            if (progressReport == null) throw new ArgumentNullException(nameof(progressReport));
            _parameterBackup.RestoreParameterAtExit(progressReport, ct);
        }
        /// <summary>
        /// ルーラーデコードの後は元に戻します。
        /// </summary>
        public void RestoreParameterAtFinishRulerDecode() => _parameterBackup.RestoreParameterAtFinishRulerDecode();
    }
}
