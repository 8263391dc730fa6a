/*
 * Code-behind for the automatic colour matching page; the constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// AutoColorMatchingPage.xaml の相互作用ロジック
  /// </summary>
  public partial class AutoColorMatchingPage : Page
  {
    public AutoColorMatchingPage()
    {
      InitializeComponent();
    }
  }
}
