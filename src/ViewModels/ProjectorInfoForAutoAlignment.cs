using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// 自動アライメント画面のプロジェクター一覧の 1 行です。
    /// スタックでは選択（Checked）、タイルでは割り当てたセル番号（AssignedCell）を保持します。
    /// </summary>
    public class ProjectorInfoForAutoAlignment : BindableBase
    {
        private bool _checked;
        private bool _isEnabled;
        private PowerStatus? _power;
        private int _assignedCell;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        public ProjectorInfoForAutoAlignment(Projector projector)
        {
            this.Projector = projector ?? throw new ArgumentNullException(nameof(projector));
        }

        /// <summary>
        /// プロジェクター
        /// </summary>
        public Projector Projector { get; }

        /// <summary>
        /// スタック調整の対象として選択されているかどうか
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set { SetProperty(ref _checked, value); }
        }

        /// <summary>
        /// 調整に使用できるかどうか（電源が On のときだけ使用できます）
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        /// <summary>
        /// 電源の状態
        /// </summary>
        public PowerStatus? Power
        {
            get { return _power; }
            set { SetProperty(ref _power, value); }
        }

        /// <summary>
        /// タイルレイアウトで割り当てたセル番号（左上から行順に 1 始まり、0 は未割り当て）
        /// </summary>
        public int AssignedCell
        {
            get { return _assignedCell; }
            set
            {
                if (!SetProperty(ref _assignedCell, value))
                {
                    return;
                }
                AssignedCellChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 割り当てたセル番号が変更されたときに発生します。
        /// </summary>
        public event EventHandler AssignedCellChanged;
    }
}
