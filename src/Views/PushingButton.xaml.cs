/*
 * A Button that runs MouseDownCommand when the left mouse button goes down on it and
 * MouseUpCommand when the button is released, marking the start and end of a press. Both commands
 * receive the button's CommandParameter. IsEnabled is recomputed from both commands on Loaded and
 * whenever either command raises CanExecuteChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// ボタンを押し込み中に通知コマンドへ通知を送る
    /// </summary>
    public class PushingButton : Button
    {
        public static readonly DependencyProperty MouseDownCommandProperty
            = DependencyProperty.Register(
                "MouseDownCommand",
                typeof(ICommand),
                typeof(PushingButton),
                new PropertyMetadata(null, CommandChanged));

        public static readonly DependencyProperty MouseUpCommandProperty
            = DependencyProperty.Register(
                "MouseUpCommand",
                typeof(ICommand),
                typeof(PushingButton),
                new PropertyMetadata(null, CommandChanged));

        public PushingButton()
        {
            this.Loaded += this.OnLoaded;
        }

        /// <summary>
        /// Sets the initial enabled state, since CommandChanged only subscribes and does not
        /// evaluate CanExecute.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateIsEnabled();
        }

        public ICommand MouseDownCommand
        {
            get
            {
                return (ICommand)this.GetValue(MouseDownCommandProperty);
            }
            set
            {
                this.SetValue(MouseDownCommandProperty, value);
            }
        }

        public ICommand MouseUpCommand
        {
            get
            {
                return (ICommand)this.GetValue(MouseUpCommandProperty);
            }
            set
            {
                this.SetValue(MouseUpCommandProperty, value);
            }
        }

        /// <summary>
        /// ボタン押下時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The base call runs first, so ButtonBase's normal press handling, including mouse
            // capture, happens before MouseDownCommand executes.
            base.OnMouseLeftButtonDown(e);

            this.MouseDownCommand?.Execute(this.CommandParameter);
        }

        /// <summary>
        /// ボタン解放時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            this.MouseUpCommand?.Execute(this.CommandParameter);
        }

        /// <summary>
        /// Shared by both command properties. It moves the CanExecuteChanged subscription to the
        /// new command, so a change from either command re-evaluates IsEnabled against both.
        /// </summary>
        private static void CommandChanged(
              DependencyObject sender
            , DependencyPropertyChangedEventArgs e
            )
        {
            if (sender is PushingButton classInstance)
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
            // The button is enabled only when every non-null command can execute; a null command
            // is ignored, and with both null the button stays enabled. Example: MouseDownCommand
            // true and MouseUpCommand false give false.
            if (this.MouseDownCommand != null)
            {
                this.IsEnabled = this.MouseDownCommand.CanExecute(this.CommandParameter);
                if (!this.IsEnabled)
                {
                    return;
                }
            }

            if (this.MouseUpCommand != null)
            {
                this.IsEnabled = this.MouseUpCommand.CanExecute(this.CommandParameter);
                if (!this.IsEnabled)
                {
                    return;
                }
            }

            this.IsEnabled = true;
        }
    }
}
