/*
 * Reports which of four arrow buttons the user pressed and how many clicks followed, through the
 * two-way Direction and RepeatCount properties, and runs Command after each click. A preview
 * mouse-down on a button sets Direction and resets RepeatCount to zero. Each following Click
 * raises RepeatCount by one before Command executes with CommandParameter. Command's
 * CanExecuteChanged is tracked so IsEnabled follows the command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MultiProjectionAutoAlignment.ViewModels;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// 上下左右 移動方向指示 コントロール
    /// </summary>
    public partial class FourDirectionControl : UserControl, ICommandSource
    {
        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register(
                "Command", 
                typeof(ICommand), 
                typeof(FourDirectionControl), 
                new PropertyMetadata(null, CommandChanged));

        public static readonly DependencyProperty CommandParameterProperty
            = DependencyProperty.Register(
                "CommandParameter", 
                typeof(object),
                typeof(FourDirectionControl), 
                new PropertyMetadata());

        public static readonly DependencyProperty CommandTargetProperty
            = DependencyProperty.Register(
                "CommandTarget", 
                typeof(IInputElement),
                typeof(FourDirectionControl), 
                new PropertyMetadata());

        /// <summary>
        /// No change callback: setting Direction only stores the value and updates any binding,
        /// without running Command.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty
            = DependencyProperty.Register(
                nameof(Direction),
                typeof(FourDirectionType), 
                typeof(FourDirectionControl),
                new FrameworkPropertyMetadata(FourDirectionType.None) { BindsTwoWayByDefault = true });

        /// <summary>
        /// defaultRepeatCount is default(int), that is 0, and ChangeDirection also resets
        /// RepeatCount to this value.
        /// </summary>
        public static readonly DependencyProperty RepeatCountProperty
            = DependencyProperty.Register(
                nameof(RepeatCount),
                typeof(int), 
                typeof(FourDirectionControl),
                new FrameworkPropertyMetadata(defaultRepeatCount) { BindsTwoWayByDefault = true });

        private const int defaultRepeatCount = default;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FourDirectionControl()
        {
            this.InitializeComponent();
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)this.GetValue(CommandProperty);
            }
            set
            {
                this.SetValue(CommandProperty, value);
            }
        }

        public object CommandParameter
        {
            get
            {
                return this.GetValue(CommandParameterProperty);
            }
            set
            {
                this.SetValue(CommandParameterProperty, value);
            }
        }

        public IInputElement CommandTarget
        {
            get
            {
                return (IInputElement)this.GetValue(CommandTargetProperty);
            }
            set
            {
                this.SetValue(CommandTargetProperty, value);
            }
        }

        public FourDirectionType Direction
        {
            get
            {
                return (FourDirectionType)this.GetValue(DirectionProperty);
            }
            set
            {
                this.SetValue(DirectionProperty, value);
            }
        }

        public int RepeatCount
        {
            get
            {
                return (int)this.GetValue(RepeatCountProperty);
            }
            set
            {
                this.SetValue(RepeatCountProperty, value);
            }
        }

        /// <summary>
        /// Preview mouse-down runs before the button's Click, so Direction and the reset count are
        /// in place by the time Click increments RepeatCount.
        /// </summary>
        private void LeftButton_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            this.ChangeDirection(FourDirectionType.Left);
        }

        /// <summary>
        /// All four Click handlers share ClickEventWorker; the direction comes from the preceding
        /// preview mouse-down, not from which Click handler ran.
        /// </summary>
        private void LeftButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.ClickEventWorker();
        }

        private void RightButton_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            this.ChangeDirection(FourDirectionType.Right);
        }

        private void RightButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.ClickEventWorker();
        }

        private void UpButton_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            this.ChangeDirection(FourDirectionType.Up);
        }

        private void UpButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.ClickEventWorker();
        }

        private void DownButton_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            this.ChangeDirection(FourDirectionType.Down);
        }

        private void DownButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.ClickEventWorker();
        }

        /// <summary>
        /// 移動方向変更
        /// </summary>
        /// <param name="type"></param>
        private void ChangeDirection(FourDirectionType type)
        {
            // Resetting to 0 makes each new press start counting again, even when the same
            // direction is pressed twice in a row.
            this.Direction = type;
            this.RepeatCount = defaultRepeatCount;
        }

        /// <summary>
        /// Clickイベント発火
        /// </summary>
        private void ClickEventWorker()
        {
            // The increment comes first, so a two-way bound RepeatCount already holds the new
            // count when Command executes. Example: after a mouse-down on Up, the first Click
            // makes RepeatCount 1, and a second Click without a new mouse-down makes it 2.
            this.RepeatCount++;
            this.Command?.Execute(this.CommandParameter);
        }

        /// <summary>
        /// Moves the CanExecuteChanged subscription from the old command to the new one; IsEnabled
        /// is recomputed only when the command raises that event, not at assignment.
        /// </summary>
        private static void CommandChanged(
              DependencyObject sender
            , DependencyPropertyChangedEventArgs e
            )
        {
            if (sender is FourDirectionControl classInstance)
            {
                if (e.OldValue is ICommand oldCommand)
                {
                    oldCommand.CanExecuteChanged -= classInstance.OnCanExecuteChanged;
                }
                if (e.NewValue is ICommand newCommand)
                {
                    newCommand.CanExecuteChanged += classInstance.OnCanExecuteChanged;
                }
            }
        }

        private void OnCanExecuteChanged(object sender, System.EventArgs e)
        {
            this.UpdateIsEnabled();
        }

        private void UpdateIsEnabled()
        {
            // A RoutedCommand is queried with CommandTarget, other commands with CommandParameter
            // alone; a null Command leaves IsEnabled unchanged.
            if (this.Command is RoutedCommand command)
            {
                this.IsEnabled = command.CanExecute(this.CommandParameter, this.CommandTarget);
            }
            else if (this.Command != null)
            {
                this.IsEnabled = this.Command.CanExecute(this.CommandParameter);
            }
        }
    }
}
