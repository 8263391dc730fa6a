/*
 * Code-behind for the page that loads a projector for tweaking; the constructor only loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// LoadProjectorForTweakPage.xaml の相互作用ロジック
  /// </summary>
  public partial class LoadProjectorForTweakPage : Page
  {
    public LoadProjectorForTweakPage()
    {
      InitializeComponent();
    }
  }
}
