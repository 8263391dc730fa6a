/*
 * Page code-behind whose constructor only calls InitializeComponent to build the XAML-defined
 * content; no handlers or state are defined here, so its behaviour comes from the markup and
 * bindings.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// SelectCameraPage.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectCameraPage : Page
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectCameraPage()
        {
            InitializeComponent();
        }
    }
}
