/*
 * Lets the user pick one of four corners, paints the matching polygon red and the other three
 * green, and publishes the choice through the two-way SelectedCorner property. Every actual change
 * of SelectedCorner recolours the polygons and then runs Command with CommandParameter, whether
 * the change comes from a click, the Loaded handler or a binding. Command's CanExecuteChanged is
 * tracked so the control's IsEnabled follows the command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MultiProjectionAutoAlignment.ViewModels;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// 4点クリッピング設定向け 四角形 選択コントロール
    /// </summary>
    public partial class FourCornerSelectionControl : UserControl, ICommandSource
    {
        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register(
                "Command", 
                typeof(ICommand), 
                typeof(FourCornerSelectionControl), 
                new PropertyMetadata(null, CommandChanged));

        public static readonly DependencyProperty CommandParameterProperty
            = DependencyProperty.Register(
                "CommandParameter", 
                typeof(object),
                typeof(FourCornerSelectionControl), 
                new PropertyMetadata());

        public static readonly DependencyProperty CommandTargetProperty
            = DependencyProperty.Register(
                "CommandTarget", 
                typeof(IInputElement),
                typeof(FourCornerSelectionControl), 
                new PropertyMetadata());

        /// <summary>
        /// Two-way by default so a click reaches the bound source. The callback fires only when the
        /// value differs, so clicking the corner that is already selected neither recolours nor
        /// runs Command.
        /// </summary>
        public static readonly DependencyProperty SelectedCornerProperty
            = DependencyProperty.Register(
                nameof(SelectedCorner),
                typeof(SelectedCornerPosition), 
                typeof(FourCornerSelectionControl),
                new FrameworkPropertyMetadata(SelectedCornerPosition.None, OnStaticProptertyChanged) { BindsTwoWayByDefault = true });

        /// <summary>
        /// 選択中の色
        /// </summary>
        private Brush SelectedCornerColor { get; }

        /// <summary>
        /// 非選択中の色
        /// </summary>
        private Brush NormalCornerColor { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FourCornerSelectionControl()
        {
            InitializeComponent();
            
            // Red marks the selected corner and green the others; each instance creates its own
            // pair of brushes.
            this.SelectedCornerColor = new SolidColorBrush(Color.FromRgb(255, 0,   0));
            this.NormalCornerColor   = new SolidColorBrush(Color.FromRgb(0,   255, 0));

            // Selecting TopLeft on Loaded gives a starting corner; if SelectedCorner already
            // equals TopLeft, this set causes no change callback and Command does not run.
            this.Loaded += this.OnLoad;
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

        public SelectedCornerPosition SelectedCorner
        {
            get
            {
                return (SelectedCornerPosition)this.GetValue(SelectedCornerProperty);
            }
            set
            {
                this.SetValue(SelectedCornerProperty, value);
            }
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            this.SelectedCorner = SelectedCornerPosition.TopLeft;
        }

        /// <summary>
        /// The four click handlers only set SelectedCorner; recolouring and Command run from the
        /// property change callback.
        /// </summary>
        private void OnTopLeftButtonClick(object sender, RoutedEventArgs e)
        {
            this.SelectedCorner = SelectedCornerPosition.TopLeft;
        }

        private void OnTopRightButtonClick(object sender, RoutedEventArgs e)
        {
            this.SelectedCorner = SelectedCornerPosition.TopRight;
        }

        private void OnBottomLeftButtonClick(object sender, RoutedEventArgs e)
        {
            this.SelectedCorner = SelectedCornerPosition.BottomLeft;
        }

        private void OnBottomRightButtonClick(object sender, RoutedEventArgs e)
        {
            this.SelectedCorner = SelectedCornerPosition.BottomRight;
        }

        /// <summary>
        /// Moves the CanExecuteChanged subscription from the old command to the new one, so a
        /// replaced command no longer drives this control. IsEnabled is not recomputed here; it
        /// updates on the next CanExecuteChanged.
        /// </summary>
        private static void CommandChanged(
              DependencyObject sender
            , DependencyPropertyChangedEventArgs e
            )
        {
            if (sender is FourCornerSelectionControl classInstance)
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
            // A RoutedCommand is asked with CommandTarget so its routing starts at that element;
            // any other ICommand gets only the parameter. With no Command, IsEnabled is left as it
            // is.
            if (this.Command is RoutedCommand command)
            {
                this.IsEnabled = command.CanExecute(this.CommandParameter, this.CommandTarget);
            }
            else if (this.Command != null)
            {
                this.IsEnabled = this.Command.CanExecute(this.CommandParameter);
            }
        }

        private static void OnStaticProptertyChanged(
              DependencyObject obj
            , DependencyPropertyChangedEventArgs e
            )
        {
            if (obj is FourCornerSelectionControl classInstance)
            {
                classInstance.OnProptertyChanged(e);
            }
        }

        private void OnProptertyChanged(
            DependencyPropertyChangedEventArgs e
            )
        {
            // The check admits only SelectedCorner. Polygons are recoloured before Command runs,
            // so the display already shows the new corner while Command executes.
            if (e.Property == SelectedCornerProperty)
            {
                this.ChangePosition();
                this.Command?.Execute(this.CommandParameter);
            }
        }

        private Brush GetCornerColor(bool selected)
        {
            return selected ? this.SelectedCornerColor : this.NormalCornerColor;
        }

        private void ChangePosition()
        {
            // Each polygon compares itself with SelectedCorner, so at most one is red, and for
            // None all four are green. Example: BottomLeft paints BottomLeftPolygon red and the
            // other three green.
            this.TopLeftPolygon.Fill     = this.GetCornerColor(this.SelectedCorner == SelectedCornerPosition.TopLeft);
            this.TopRightPolygon.Fill    = this.GetCornerColor(this.SelectedCorner == SelectedCornerPosition.TopRight);
            this.BottomLeftPolygon.Fill  = this.GetCornerColor(this.SelectedCorner == SelectedCornerPosition.BottomLeft);
            this.BottomRightPolygon.Fill = this.GetCornerColor(this.SelectedCorner == SelectedCornerPosition.BottomRight);
        }
    }
}
