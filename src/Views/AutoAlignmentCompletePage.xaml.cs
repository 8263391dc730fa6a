/*
 * Code-behind for the completion page; its layout and bindings live in XAML, loaded by
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// AutoAlignmentCompletePage.xaml の相互作用ロジック
  /// </summary>
  public partial class AutoAlignmentCompletePage : Page
  {
    public AutoAlignmentCompletePage()
    {
      InitializeComponent();
    }
  }
}
