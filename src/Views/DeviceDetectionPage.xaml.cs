/*
 * Code-behind for the device detection page; its layout and bindings are loaded from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// DeviceDetectionPage.xaml の相互作用ロジック
  /// </summary>
  public partial class DeviceDetectionPage : Page
  {
    public DeviceDetectionPage()
    {
      InitializeComponent();
    }
  }
}
