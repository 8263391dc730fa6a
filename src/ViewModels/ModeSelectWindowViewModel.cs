/*
 * Holds two independent check flags for the mode selection window, telling whether the stack or
 * the tile rigid alignment settings file is used. Both start false, and nothing here keeps them
 * exclusive, so both can be true at once.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// モードを選択するウィンドウのビューモデルです。
    /// </summary>
    public class ModeSelectWindowViewModel : BindableBase
    {
        /// <summary>
        /// スタック表示で作成した剛体位置合わせ用のjsonファイルを使用するかどうか
        /// </summary>
        private bool _useStackSettingFile;

        /// <summary>
        /// タイル表示で作成した剛体位置合わせ用のjsonファイルを使用するかどうか
        /// </summary>
        private bool _useTileSettingFile;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ModeSelectWindowViewModel()
        {
            _useStackSettingFile = false;
            _useTileSettingFile = false;
        }

        /// <summary>
        /// StackChecked 変更時に呼び出されます
        /// </summary>
        public bool StackChecked
        {
            get
            { return _useStackSettingFile; }
            set
            {
                SetProperty(ref _useStackSettingFile, value);
                // After SetProperty, this raises a change notification on every set, even when the
                // value did not change.
                this.RaisePropertyChanged(nameof(StackChecked));
            }
        }

        /// <summary>
        /// TileChecked 変更時に呼び出されます
        /// </summary>
        public bool TileChecked
        {
            get
            { return _useTileSettingFile; }
            set
            {
                SetProperty(ref _useTileSettingFile, value);
                // As with StackChecked, every assignment raises a notification whether or not the
                // value changed.
                this.RaisePropertyChanged(nameof(TileChecked));
            }
        }
    }
}
