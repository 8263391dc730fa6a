/*
 * Adds to the shared row a flag for whether the projector can be used and the tile cell assigned
 * to it. Both values are set through SetProperty, and a cell change that SetProperty reports
 * raises AssignedCellChanged with this row as the sender and empty arguments.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// 自動アライメント画面のプロジェクター一覧の 1 行です。
    /// スタックでは選択（Checked）、タイルでは割り当てたセル番号（AssignedCell）を保持します。
    /// </summary>
    public class ProjectorInfoForAutoAlignment : ProjectorInfoBase
    {
        private bool _isEnabled;
        private int _assignedCell;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        public ProjectorInfoForAutoAlignment(Projector projector)
            : base(projector)
        {
        }

        /// <summary>
        /// 調整に使用できるかどうか（電源が On で Web API に対応しているときだけ使用できます）
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        /// <summary>
        /// タイルレイアウトで割り当てたセル番号（左上から行順に 1 始まり、0 は未割り当て）
        /// </summary>
        public int AssignedCell
        {
            get { return _assignedCell; }
            set
            {
                // The early return keeps AssignedCellChanged from firing when SetProperty reports
                // no change.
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
