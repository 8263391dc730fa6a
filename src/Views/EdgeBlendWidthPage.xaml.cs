using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// "エッジブレンド ブレンド幅調整" ページ
    /// EdgeBlendWidthPage.xaml の相互作用ロジック
    /// </summary>
    public partial class EdgeBlendWidthPage : Page
    {
        /// <summary>
        /// The code-behind only loads the XAML markup for this page.
        /// </summary>
        public EdgeBlendWidthPage()
        {
            InitializeComponent();
        }
    }
}
