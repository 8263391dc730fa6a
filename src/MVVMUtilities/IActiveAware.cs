using System;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
    /// <summary>
    /// アクティブ状態を持つオブジェクトのインターフェース
    /// </summary>
    public interface IActiveAware
    {
        /// <summary>
        /// アクティブならtrue
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// IsActiveが変化したことを通知するイベント
        /// </summary>
        event EventHandler IsActiveChanged;
    }
}
