/*
 * Navigation window that, once its native window source exists in OnSourceInitialized, hands
 * itself to Win32Api.DisableSystemMenu after the base handler has run.
 */
using System;
using System.Windows.Navigation;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Views
{

    /// <summary>
    /// "自動アライメント" 親ウィンドウ
    /// </summary>
    public partial class AutoAlignmentWindow : NavigationWindow
    {
        public AutoAlignmentWindow()
        {
            InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            Win32Api.DisableSystemMenu(this);
        }
    }
}
