/*
 * Code-behind for the manual colour matching page; its layout and bindings are defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// ManuialColorMatchingPage.xaml の相互作用ロジック
  /// </summary>
  public partial class ManuialColorMatchingPage : Page
  {
    public ManuialColorMatchingPage()
    {
      InitializeComponent();
    }
  }
}
