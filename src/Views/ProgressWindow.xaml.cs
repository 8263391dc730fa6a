using MultiProjectionAutoAlignment.Utilities;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// ProgressWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressWindow : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgressWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ウィンドウを X ボタンで閉じられないようにさせる
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Called after the base method because the window handle exists only from
            // SourceInitialized on. This keeps the user from closing the window with the X button.
            Win32Api.DisableSystemMenu(this);
        }
    }
}
