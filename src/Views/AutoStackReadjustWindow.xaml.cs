/*
 * Code-behind window whose content and bindings are declared in XAML and loaded on construction.
 */
using System.Windows;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// AutoStackReadjustWindow.xaml の相互作用ロジック
  /// </summary>
  public partial class AutoStackReadjustWindow : Window
  {
    public AutoStackReadjustWindow()
    {
      InitializeComponent();
    }
  }
}
