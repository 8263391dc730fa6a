/*
 * Navigation window for projector adjustment files; the XAML loaded in the constructor defines its
 * content and bindings.
 */
using System.Windows;
using System.Windows.Navigation;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// ProjectorAdjustmentFileWindow.xaml の相互作用ロジック
  /// </summary>
  public partial class ProjectorAdjustmentFileWindow : NavigationWindow
  {
    public ProjectorAdjustmentFileWindow()
    {
      InitializeComponent();
    }
  }
}
