using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// TileLayoutPage.xaml の相互作用ロジック
    /// </summary>
    public partial class TileLayoutPage : Page
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TileLayoutPage()
        {
            // Used as the start page of the tile alignment window.
            InitializeComponent();
        }
    }
}
