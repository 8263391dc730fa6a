/*
 * Navigation window for automatic colour matching; its pages and bindings come from the XAML
 * loaded here.
 */
using System.Windows;
using System.Windows.Navigation;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// AutoColorMatchingWindow.xaml の相互作用ロジック
  /// </summary>
  public partial class AutoColorMatchingWindow : NavigationWindow
  {
    public AutoColorMatchingWindow()
    {
      InitializeComponent();
    }
  }
}
