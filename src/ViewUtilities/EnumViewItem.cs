/*
 * Pairs a value with its display text as a DependencyObject, so both can be set or bound in XAML.
 * EnumValue is typed as object; EnumViewItemCollection converts it to its EnumType when the item
 * is inserted. ToString returns Text, so item controls without a template show the display string.
 */
using System.ComponentModel;
using System.Windows;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// <seealso cref="System.Enum"/> とその表示文字列を囲んだ表示アイテムクラスです。
    /// </summary>
    public class EnumViewItem : DependencyObject
    {
        #region Constructors

        /// <summary>
        /// <see cref="EnumViewItem"/> の新しいインスタンスを生成します。
        /// </summary>
        public EnumViewItem() { }
        #endregion Constructors

        #region Dependency Properties

        /// <summary>
        /// <see langword="DependencyProperty"/> 識別子です。
        /// </summary>
        public static readonly DependencyProperty EnumValueProperty =
            DependencyProperty.Register(
                nameof(EnumValue)
                // PropertyType
                , typeof(object)
                // OwnerType
                , typeof(EnumViewItem)
                // PropertyMetadata
                , new PropertyMetadata(
                    null));

        /// <summary>
        /// <see langword="DependencyProperty"/> 識別子です。
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text)
                // PropertyType
                , typeof(string)
                // OwnerType
                , typeof(EnumViewItem)
                // PropertyMetadata
                , new PropertyMetadata(
                    string.Empty));
        #endregion Dependency Properties

        #region Properties

        /// <summary>
        /// 値を<see cref="System.Enum"/>に変換する整数値を取得または設定します。
        /// </summary>
        [Category("Common Properties")]
        [Description("値")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public object EnumValue
        {
            // The value is stored in the dependency property store, and defaults to null until
            // set.
            get { return GetValue(EnumValueProperty); }
            set { SetValue(EnumValueProperty, value); }
        }

        /// <summary>
        /// 表示文字列を取得または設定します。
        /// </summary>
        [Category("Common Properties")]
        [Description("表示文字列")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Text
        {
            // Defaults to string.Empty from the metadata, so ToString gives an empty string until
            // Text is set.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 表示文字列を取得します。
        /// </summary>
        /// <returns>
        /// 現在の<see cref="EnumViewItem"/>を表す文字列。
        /// </returns>
        public override string ToString()
        {
            // Returns null if Text was explicitly set to null.
            return Text;
        }
        #endregion Properties
    }
}
