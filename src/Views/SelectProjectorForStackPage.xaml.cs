/*
 * Page code-behind that only builds its XAML-defined content in the constructor and defines no
 * handlers or state.
 */
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// SelectProjectorForStackPage.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectProjectorForStackPage : Page
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectProjectorForStackPage()
        {
            InitializeComponent();
        }
    }
}
