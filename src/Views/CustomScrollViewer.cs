/*
 * Scroll viewer that jumps to one of its four corners whenever the SelectedCorner dependency
 * property changes. The property binds two-way by default, and its static change callback hands
 * the change to the instance. The instance first scrolls horizontally, then vertically, to reach
 * the corner chosen.
 */
using System.Windows;
using System.Windows.Controls;
using MultiProjectionAutoAlignment.ViewModels;

namespace MultiProjectionAutoAlignment.Views
{
  public class CustomScrollViewer : ScrollViewer
  {
    /// <summary>
    /// The default None leaves the scroll position alone. WPF calls the change callback only when
    /// the value actually changes, so setting the same corner twice does not scroll again.
    /// </summary>
    public static readonly DependencyProperty SelectedCornerProperty = DependencyProperty.Register(
    "SelectedCorner", typeof(SelectedCornerPosition), typeof(CustomScrollViewer),
        new FrameworkPropertyMetadata
        {
          DefaultValue = SelectedCornerPosition.None,
          BindsTwoWayByDefault = true,
          PropertyChangedCallback = OnStaticProptertyChanged
        }
    );

    public SelectedCornerPosition SelectedCorner
    {
      get { return (SelectedCornerPosition)GetValue(SelectedCornerProperty); }
      set { SetValue(SelectedCornerProperty, value); }
    }

    /// <summary>
    /// The callback is static, so the casted instance carries the work; any other sender is
    /// ignored.
    /// </summary>
    private static void OnStaticProptertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      if (obj is CustomScrollViewer scroll)
        scroll.OnProptertyChanged(e);
    }

    private void OnProptertyChanged(DependencyPropertyChangedEventArgs e)
    {
      if (e.Property == SelectedCornerProperty)
      {
        // None, or any value outside the four corners, matches no case and leaves the view where
        // it is.
        switch (this.SelectedCorner)
        {
          case SelectedCornerPosition.TopLeft:
            this.ScrollToLeftEnd();
            this.ScrollToTop();
            return;

          case SelectedCornerPosition.TopRight:
            this.ScrollToRightEnd();
            this.ScrollToTop();
            return;

          case SelectedCornerPosition.BottomLeft:
            this.ScrollToLeftEnd();
            this.ScrollToBottom();
            return;

          case SelectedCornerPosition.BottomRight:
            this.ScrollToRightEnd();
            this.ScrollToBottom();
            return;
        }
      }
    }
  }
}
