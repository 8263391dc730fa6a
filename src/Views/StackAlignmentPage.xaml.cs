using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// "スタック 調整" ページ
    /// StackAlignmentPage.xaml の相互作用ロジック
    /// </summary>
    public partial class StackAlignmentPage : Page
    {
        /// <summary>
        /// The code-behind only loads the XAML markup for this page.
        /// </summary>
        public StackAlignmentPage()
        {
            InitializeComponent();
        }
    }
}
