using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// 色補正画面のプロジェクター一覧の 1 行です。
    /// </summary>
    public class ProjectorInfoForColorMatching : BindableBase
    {
        private bool _checked;
        private PowerStatus? _power;
        private bool _isSupported;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        public ProjectorInfoForColorMatching(Projector projector)
        {
            this.Projector = projector ?? throw new ArgumentNullException(nameof(projector));
        }

        /// <summary>
        /// プロジェクター
        /// </summary>
        public Projector Projector { get; }

        /// <summary>
        /// 色補正の ID（計測したプロジェクターの順に 1 始まり、0 は未計測）
        /// </summary>
        public int ColorMatchingId { get; set; }

        /// <summary>
        /// 電源の状態
        /// </summary>
        public PowerStatus? Power
        {
            get { return _power; }
            set { SetProperty(ref _power, value); }
        }

        /// <summary>
        /// 色補正に対応している機種・ファームウェアかどうか
        /// </summary>
        public bool IsSupported
        {
            get { return _isSupported; }
            set { SetProperty(ref _isSupported, value); }
        }

        /// <summary>
        /// 微調整の対象として選択されているかどうか
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (SetProperty(ref _checked, value))
                {
                    CheckedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 選択状態が変更されたときに発生します。
        /// </summary>
        public event EventHandler CheckedChanged;
    }
}
