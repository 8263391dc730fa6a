/*
 * Adds to the shared row a flag for whether the checkbox can be used, and turns each change of
 * Checked that the base class reports into a CheckedChanged event carrying this row.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// プロジェクター調整値ファイル画面のプロジェクター一覧の1行（Checked は保存対象としてチェックされているか）
    /// </summary>
    public class ProjectorInfoForProjectorAdjustmentFile : ProjectorInfoBase
    {
        private bool _isEnabled;

        /// <summary>
        /// Checkedプロパティが変更されたときに発生するイベント
        /// </summary>
        public event EventHandler<DataEventArgs<ProjectorInfoForProjectorAdjustmentFile>> CheckedChanged;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        public ProjectorInfoForProjectorAdjustmentFile(Projector projector)
            : base(projector)
        {
        }

        /// <summary>
        /// チェック操作可能か
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        protected override void OnCheckedChanged()
        {
            // Handlers get the row both as the sender and inside DataEventArgs, so they can use
            // the typed row without casting the sender.
            CheckedChanged?.Invoke(this, new DataEventArgs<ProjectorInfoForProjectorAdjustmentFile>(this));
        }
    }
}
