/*
 * Window code-behind that only builds its XAML-defined content in the constructor and adds no
 * handlers or state of its own.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// ProjectionControllerWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProjectionControllerWindow : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectionControllerWindow()
        {
            InitializeComponent();
        }
    }
}
