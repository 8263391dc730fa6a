using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// フォーコーナー調整画面
    /// FourCornerAdjustmentPage.xaml の相互作用ロジック
    /// </summary>
    public partial class FourCornerAdjustmentPage : Page
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FourCornerAdjustmentPage()
        {
            // Builds the controls from FourCornerAdjustmentPage.xaml; this page has no logic of
            // its own.
            InitializeComponent();
        }
    }
}
