/*
 * Holds what every row of a projector list shares: the projector, which the constructor requires
 * to be non-null and which cannot change afterwards, a nullable power status and a checked flag.
 * Both settable values go through SetProperty, and a change of Checked also calls the virtual
 * OnCheckedChanged hook, which derived rows override to react.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// 各画面のプロジェクター一覧の 1 行に共通の部分です（プロジェクター、電源状態、選択）。
    /// </summary>
    public abstract class ProjectorInfoBase : BindableBase
    {
        private bool _checked;
        private PowerStatus? _power;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        protected ProjectorInfoBase(Projector projector)
        {
            this.Projector = projector ?? throw new ArgumentNullException(nameof(projector));
        }

        /// <summary>
        /// プロジェクター
        /// </summary>
        public Projector Projector { get; }

        /// <summary>
        /// 電源状態
        /// </summary>
        public PowerStatus? Power
        {
            get { return _power; }
            set { SetProperty(ref _power, value); }
        }

        /// <summary>
        /// 選択されているかどうか（何のための選択かは画面によります）
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // The hook runs only when SetProperty returns true, so an assignment it does not
                // report as a change does not reach OnCheckedChanged.
                if (SetProperty(ref _checked, value))
                {
                    OnCheckedChanged();
                }
            }
        }

        /// <summary>
        /// 選択状態が変更されたときに呼ばれます。
        /// </summary>
        protected virtual void OnCheckedChanged()
        {
        }
    }
}
