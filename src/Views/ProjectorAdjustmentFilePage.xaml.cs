/*
 * Code-behind for the projector adjustment file page; InitializeComponent loads its XAML-defined
 * layout and bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// ProjectorAdjustmentFilePage.xaml の相互作用ロジック
  /// </summary>
  public partial class ProjectorAdjustmentFilePage : Page
  {
    public ProjectorAdjustmentFilePage()
    {
      InitializeComponent();
    }
  }
}
