/*
 * Navigates the hosting Page's NavigationService to the URI in Source when the trigger fires.
 * Source is a dependency property, so it can be bound or set in XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// ページ遷移を処理するアクションです。
    /// </summary>
    public class GoToPageAction :
        TriggerAction<DependencyObject>
    {
        #region Properties

        #region Dependency Properties

        /// <summary>
        /// <see langword="DependencyProperty"/> 識別子です。
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(
                nameof(Source)
                // PropertyType
                , typeof(Uri)
                // OwnerType
                , typeof(GoToPageAction)
                // PropertyMetadata
                , new FrameworkPropertyMetadata(null));

        #endregion Dependency Properties

        /// <summary>
        /// 遷移先 <see cref="Uri"/> を取得または設定します。
        /// </summary>
        public Uri Source
        {
            // The URI is kept in the dependency property store, with a default of null.
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// アクションを呼び出します。
        /// </summary>
        /// <param name="parameter">アクションのパラメーターです。 パラメーターは、アクションに渡される最終的な値に変換されます</param>
        protected override void Invoke(object parameter)
        {
            // Only a Page host navigates; when attached to any other object the trigger does
            // nothing.
            if (AssociatedObject is Page page)
            {
                // NavigationService is null for a Page that no Frame or NavigationWindow hosts,
                // and in that case this line throws.
                page.NavigationService.Navigate(Source);
            }
        }
        #endregion Overrides
    }
}
