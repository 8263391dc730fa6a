/*
 * A menu window whose button handlers each build a sub-window, set its view model and start page
 * where the window needs them, and pass it to ShowSubWindow. ShowSubWindow hides this window once
 * the sub-window has loaded and shows it again when the sub-window closes. The stack and tile
 * alignment handlers begin from default settings. When the matching check box is ticked, they
 * replace those defaults with settings loaded through the shared ReadjustmentManager field, but
 * only if the load returns non-null. Window_IsVisibleChanged enables each check box only while its
 * readjustment file exists, so availability is re-checked on every hide and show.
 */
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// プロジェクション自動調整モード選択画面
    /// ModeSelectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ModeSelectWindow : Window
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// 再調整ファイル管理
        /// </summary>
        private readonly ReadjustmentManager _readjustmentManager = new ReadjustmentManager();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModeSelectWindow()
        {
            InitializeComponent();
            // Most handlers below log through this instance before opening their sub-window.
            _logger = LoggerFactory.GetLoggerInstance();
        }

        /// <summary>
        /// プロジェクターコントローラーボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnMultiProjectionControllerClicked(object sender, RoutedEventArgs e)
        {
            _logger.LogInfo("Go to ProjectionControllerWindow");

            var window = new ProjectionControllerWindow();
            ShowSubWindow(window, sender as Button);
        }

        /// <summary>
        /// スタック自動調整ボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnStackAutoAlignmentClicked(object sender, RoutedEventArgs e)
        {
            _logger.LogInfo("Go to StackAlignmentPage");

            // These defaults are used only when the check box is ticked but the load returns null;
            // the unticked branch builds its view model from the mode value instead.
            var settingInformation = new ReadjustmentSettingInformation();
            settingInformation.InitStackFourCorner();

            AutoAlignmentWindow window;
            // A null (indeterminate) IsChecked is treated as unticked by the ?? false.
            if (stackCheckBox.IsChecked ?? false)
            {
                _logger.LogInfo("Readjustment Setting");

                // A null result means no usable file was loaded, so the InitStackFourCorner
                // defaults are kept.
                var readjustInformation = _readjustmentManager.LoadStackReadjustFile();
                if (readjustInformation != null)
                {
                    settingInformation = readjustInformation;
                }

                window = new AutoAlignmentWindow
                {
                    DataContext = new ViewModels.AutoAlignmentWindowViewModel(settingInformation),
                    Source = new Uri("StackAlignmentPage.xaml", UriKind.Relative)
                };
            }
            else
            {
                // Both branches open the same StackAlignmentPage and differ only in how the view
                // model is constructed: here from the mode enum, above from a settings object.
                window = new AutoAlignmentWindow
                {
                    DataContext = new ViewModels.AutoAlignmentWindowViewModel(AutoAlignmentMode.StackFourCorner),
                    Source = new Uri("StackAlignmentPage.xaml", UriKind.Relative)
                };
            }

            ShowSubWindow(window, sender as Button);
        }

        /// <summary>
        /// タイル自動調整ボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnTileAutoAlignmentClicked(object sender, RoutedEventArgs e)
        {
            _logger.LogInfo("Go to TileLayoutPage");

            // Unlike the stack handler, the tile handler always passes a settings object, so these
            // InitTile defaults reach the view model whenever the box is unticked or the load
            // returns null.
            var settingInformation = new ReadjustmentSettingInformation();
            settingInformation.InitTile();

            AutoAlignmentWindow window;
            if (tileCheckBox.IsChecked ?? false)
            {
                _logger.LogInfo("Readjustment Setting");

                var readjustInformation = _readjustmentManager.LoadTileReadjustFile();
                if (readjustInformation != null)
                {
                    settingInformation = readjustInformation;
                }
            }

            // Built after the branch so the ticked and unticked cases share one window
            // construction and both start at TileLayoutPage.
            window = new AutoAlignmentWindow
            {
                DataContext = new ViewModels.AutoAlignmentWindowViewModel(settingInformation),
                Source = new Uri("TileLayoutPage.xaml", UriKind.Relative)
            };

            ShowSubWindow(window, sender as Button);
        }

        /// <summary>
        /// スタック色補正ボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnStackColorMatchingClicked(object sender, RoutedEventArgs e)
        {
            _logger.LogInfo("Go to DeviceDetectionPage(Stack)");

            // Stack and tile colour matching differ only in the mode passed; both start at
            // DeviceDetectionPage.
            var window = new AutoColorMatchingWindow
            {
                DataContext = new ViewModels.AutoColorMatchingWindowViewModel(AutoColorMatchingMode.Stack),
                Source = new Uri("DeviceDetectionPage.xaml", UriKind.Relative)
            };

            ShowSubWindow(window, sender as Button);
        }

        /// <summary>
        /// タイル色補正ボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnTileColorMatchingClicked(object sender, RoutedEventArgs e)
        {
            _logger.LogInfo("Go to DeviceDetectionPage(Blend)");

            var window = new AutoColorMatchingWindow
            {
                DataContext = new ViewModels.AutoColorMatchingWindowViewModel(AutoColorMatchingMode.Tile),
                Source = new Uri("DeviceDetectionPage.xaml", UriKind.Relative)
            };

            ShowSubWindow(window, sender as Button);
        }

        /// <summary>
        /// 再調整ボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnStackReadjustClicked(object sender, RoutedEventArgs e)
        {
            // This window is opened with no view model, start page or log entry set here.
            var window = new AutoStackReadjustWindow();

            ShowSubWindow(window, sender as Button);
        }

        /// <summary>
        /// サブ画面の表示処理
        /// </summary>
        /// <param name="window">サブ画面オブジェクト</param>
        /// <param name="button">サブ画面を表示するために押下されたボタンオブジェクト</param>
        private void ShowSubWindow(Window window, Button button)
        {
            // Hiding waits for Loaded so this window stays on screen until the sub-window has
            // finished loading.
            window.Loaded += (sender, e) =>
            {
                Hide();
            };
            // Closed is the only path that brings this window back, so every sub-window must be
            // closed to return to the menu.
            window.Closed += (sender, e) =>
            {
                Show();
            };

            // Show is modeless and returns at once; the two handlers above do the hiding and
            // re-showing.
            window.Show();
        }

        /// <summary>
        /// ModeSelectWindowをShowしたときに起動するイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hide and Show in ShowSubWindow both raise IsVisibleChanged, so a readjustment file
            // created or removed while a sub-window was open is reflected when this window
            // reappears.
            var manager = new ReadjustmentManager();
            tileCheckBox.IsEnabled = manager.IsExistReadjustTileFile();
            stackCheckBox.IsEnabled = manager.IsExistReadjustStackFile();
        }

        /// <summary>
        /// プロジェクター個別調整ファイル作成ボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnProjectorAdjustmentFileButton(object sender, RoutedEventArgs e)
        {
            _logger.LogInfo("Go to ProjectorAdjustmentFilePage");

            var window = new ProjectorAdjustmentFileWindow
            {
                DataContext = new ViewModels.ProjectorAdjustmentFileWindowViewModel(),
                Source = new Uri("ProjectorAdjustmentFilePage.xaml", UriKind.Relative)
            };

            ShowSubWindow(window, sender as Button);
        }

        /// <summary>
        /// 色個別調整ファイル作成ボタン押下時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnColorAdjustmentFileButton(object sender, RoutedEventArgs e)
        {
            _logger.LogInfo("Go to LoadProjectorForTweakPage");

            // The colour adjustment file flow reuses AutoColorMatchingWindow with the Tweak mode
            // and a different start page from the colour matching buttons.
            var window = new AutoColorMatchingWindow
            {
                DataContext = new ViewModels.AutoColorMatchingWindowViewModel(AutoColorMatchingMode.Tweak),
                Source = new Uri("LoadProjectorForTweakPage.xaml", UriKind.Relative)
            };

            ShowSubWindow(window, sender as Button);
        }
    }
}
