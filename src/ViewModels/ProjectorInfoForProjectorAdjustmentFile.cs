using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// プロジェクター調整値ファイル画面のプロジェクター一覧の1行
    /// </summary>
    public class ProjectorInfoForProjectorAdjustmentFile : BindableBase
    {
        private bool _checked;
        private bool _isEnabled;
        private PowerStatus? _power;

        /// <summary>
        /// Checkedプロパティが変更されたときに発生するイベント
        /// </summary>
        public event EventHandler<DataEventArgs<ProjectorInfoForProjectorAdjustmentFile>> ProjectorLayoutAssginChanged;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        public ProjectorInfoForProjectorAdjustmentFile(Projector projector)
        {
            this.Projector = projector ?? throw new ArgumentNullException(nameof(projector));
        }

        /// <summary>
        /// プロジェクター
        /// </summary>
        public Projector Projector { get; }

        /// <summary>
        /// 保存対象としてチェックされているか
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (SetProperty(ref _checked, value))
                {
                    ProjectorLayoutAssginChanged?.Invoke(this, new DataEventArgs<ProjectorInfoForProjectorAdjustmentFile>(this));
                }
            }
        }

        /// <summary>
        /// チェック操作可能か
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        /// <summary>
        /// 電源状態
        /// </summary>
        public PowerStatus? Power
        {
            get { return _power; }
            set { SetProperty(ref _power, value); }
        }
    }
}
