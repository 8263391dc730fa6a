using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// 色補正画面のプロジェクター一覧の 1 行です（Checked は微調整の対象として選択されているか）。
    /// </summary>
    public class ProjectorInfoForColorMatching : ProjectorInfoBase
    {
        private bool _isSupported;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        public ProjectorInfoForColorMatching(Projector projector)
            : base(projector)
        {
        }

        /// <summary>
        /// 色補正の ID（計測したプロジェクターの順に 1 始まり、0 は未計測）
        /// </summary>
        public int ColorMatchingId { get; set; }

        /// <summary>
        /// 色補正に対応している機種・ファームウェアかどうか
        /// </summary>
        public bool IsSupported
        {
            get { return _isSupported; }
            set { SetProperty(ref _isSupported, value); }
        }

        /// <summary>
        /// 選択状態が変更されたときに発生します。
        /// </summary>
        public event EventHandler CheckedChanged;

        protected override void OnCheckedChanged()
        {
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
