/*
 * Image that turns left mouse button presses into commands. On press it records the click
 * position, relative to the image, as a System.Drawing.Point in NowPoint, then runs
 * MouseDownCommand. On release it runs MouseUpCommand. Both commands get CommandParameter.
 * Whenever either command is replaced or raises CanExecuteChanged, the image recomputes IsEnabled
 * from the CanExecute results of the commands that are set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Views
{
  internal class ImageAction : Image
  {
    public ICommand MouseDownCommand
    {
      get { return (ICommand)GetValue(MouseDownCommandProperty); }
      set { SetValue(MouseDownCommandProperty, value); }
    }

    public ICommand MouseUpCommand
    {
      get { return (ICommand)GetValue(MouseUpCommandProperty); }
      set { SetValue(MouseUpCommandProperty, value); }
    }

    /// <summary>
    /// Both command properties share CommandChanged, which moves the CanExecuteChanged subscription
    /// from the old command to the new one.
    /// </summary>
    public static readonly DependencyProperty MouseDownCommandProperty =
        DependencyProperty.Register(
            "MouseDownCommand",
            typeof(ICommand),
            typeof(ImageAction),
            new PropertyMetadata(null, CommandChanged));

    public static readonly DependencyProperty MouseUpCommandProperty =
      DependencyProperty.Register(
          "MouseUpCommand",
          typeof(ICommand),
          typeof(ImageAction),
          new PropertyMetadata(null, CommandChanged));

    /// <summary>
    /// A plain CLR property: changing it does not recompute IsEnabled until a command is replaced
    /// or raises CanExecuteChanged.
    /// </summary>
    [Bindable(true), Category("Action"), Localizability(LocalizationCategory.NeverLocalize)]
    public object CommandParameter { get; set; }

    public System.Drawing.Point NowPoint
    {
      get { return (System.Drawing.Point)GetValue(NowPointProperty); }
      set { SetValue(NowPointProperty, value); }
    }

    public static readonly DependencyProperty NowPointProperty =
        DependencyProperty.Register(
            "NowPoint",
            typeof(System.Drawing.Point),
            typeof(ImageAction),
            new PropertyMetadata(default(System.Drawing.Point))
        );

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      // A null args object throws before any handler or command runs.
      if(e == null)
      {
        throw new ArgumentNullException("e");
      }

      // 待ち受けハンドラがあったらそれが最初に受け取る。
      base.OnMouseLeftButtonDown(e);

      Point currentPoint = e.GetPosition(this);
      // NowPoint is set before MouseDownCommand runs, so the command already sees the position of
      // this press.
      this.NowPoint = DataConverter.ToDotNetPoint(currentPoint);
      MouseDownCommand?.Execute(CommandParameter);
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      if(e == null)
      {
        throw new ArgumentNullException("e");
      }

      // 待ち受けハンドラがあったらそれが最初に受け取る。
      base.OnMouseLeftButtonUp(e);
      MouseUpCommand?.Execute(CommandParameter);
    }

    /// <summary>
    /// Unsubscribing the old command means a replaced command no longer toggles this image.
    /// </summary>
    private static void CommandChanged(DependencyObject sender,
        DependencyPropertyChangedEventArgs e)
    {
      //// DependencyProperty が変更されたあとに発生する いべんと
      // 通知側を判断し、受信業務が行える状態かどうか？がは・あく
      ImageAction target = sender as ImageAction;
      if(target != null)
      {
        //// target は 自分自身
        //// e.NewValue は 新しい、今回渡すべき 値
        //// eもともと持っていた値
        // 渡された Command の受け渡し可不可
        if(e.OldValue is ICommand oldCommand)
        {
          oldCommand.CanExecuteChanged -= target.OnCanExecuteChanged;
        }
        if(e.NewValue is ICommand newCommand)
        {
          newCommand.CanExecuteChanged += target.OnCanExecuteChanged;
        }
        // The new command's current state applies at once, not only at its next CanExecuteChanged.
        target.UpdateIsEnabled();
      }
    }

    private void OnCanExecuteChanged(object sender, EventArgs e)
    {
      UpdateIsEnabled();
    }

    /// <summary>
    /// The image is enabled only when every command that is set can execute. The method returns at
    /// the first false and ends enabled when no command is set. For example, MouseDownCommand true
    /// and MouseUpCommand false leave IsEnabled false. A disabled element gets no mouse input in
    /// WPF, so clicks then run neither command.
    /// </summary>
    private void UpdateIsEnabled()
    {
      if(MouseDownCommand != null)
      {
        IsEnabled = MouseDownCommand.CanExecute(CommandParameter);
        if(IsEnabled == false) return;
      }
      if(MouseUpCommand != null)
      {
        IsEnabled = MouseUpCommand.CanExecute(CommandParameter);
        if(IsEnabled == false) return;
      }
      IsEnabled = true;
    }
  }
}
