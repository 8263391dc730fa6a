using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// EnumViewItem クラスのコレクションと <see cref="Enum"/> 値を<see cref="String"/>に
    /// 変換するクラスの機能を<see cref="IValueConverter"/>から継承したクラスです。
    /// </summary>
    public class EnumViewItemCollection :
        ObservableCollection<EnumViewItem>,
        IValueConverter
    {
        #region Fields

        /// <summary>
        /// <see langword="EnumType"/>プロパティのバッキングストアです。
        /// </summary>
        private Type _type = null;

        /// <summary>
        /// <see langword="EnumType"/>をType Converterに設定するための、バッキングストアです。
        /// </summary>
        private TypeConverter _converter = null;

        #endregion Fields

        #region Properties

        /// <summary>
        /// ターゲットコレクションが設定されているか、または<see cref="Enum"/>型またはBoolean、Int32などを取得または設定します。
        /// </summary>
        [Category("Common Properties")]
        [Description("enumの型またはBoolean、Int32など")]
        [EditorBrowsable(EditorBrowsableState.Always)]

        public Type EnumType
        {
            get { return _type; }
            set
            {
                // EnumType must be set before items are added. Items inserted earlier stay in
                // their original type, such as a string from XAML.
                _type = value;

                // TypeConverterを設定
                _converter = TypeDescriptor.GetConverter(value);
            }
        }

        #endregion Properties

        #region ObservableCollection メソッド

        /// <summary>
        /// ObservableCollection に<see langword="EnumViewItem"/>を挿入するとき、
        /// <see cref="EnumViewItem.EnumValue"/> のタイプを <see cref="EnumType"/>設定します。
        /// </summary>
        /// <param name="index">挿入を開始する、0から始まるインデックス。</param>
        /// <param name="item">挿入するオブジェクト。</param>
        protected override void InsertItem(int index, EnumViewItem item)
        {
            // type を変換し、挿入
            InsertItemHelper(item, _converter);

            // The value is converted before the item is added, so subscribers see the typed value.
            base.InsertItem(index, item);
        }

        #endregion ObservableCollection メソッド

        #region IValueConverter メンバ

        /// <summary>
        /// 指定された値を 指定された型の値に変換します。
        /// </summary>
        /// <param name="value">バインド ソースによって生成された値</param>
        /// <param name="targetType">バインド ターゲット プロパティの型</param>
        /// <param name="parameter">使用するコンバーター パラメーター</param>
        /// <param name="culture">コンバーターで使用するカルチャ</param>
        /// <returns>変換された値。変換できない場合は、<see langword="DependencyProperty.UnsetValue"/> を返します。</returns>
        public object Convert(
            object value
            , Type targetType
            , object parameter
            , CultureInfo culture)
        {
            if (value == null)
            {
                // A null value is shown as an empty string.
                return string.Empty;
            }

            // 値とenum.valueが等しいのを探す
            var item =
                this.FirstOrDefault(
                    (item_) =>
                    {
                        // Equals here needs EnumValue to already have the bound type. A string
                        // "Red" never equals an enum value Red.
                        return value.Equals(item_.EnumValue);
                    });

            if (item == null)
            {
                // A value with no matching item is shown with its own ToString text, so unknown
                // values stay visible.
                return value.ToString();
            }

            return item.Text;
        }

        /// <summary>
        /// ターゲットの値をバインディング ソースで使用可能な値に変換します。
        /// </summary>
        /// <param name="value">バインド ターゲットで生成された値</param>
        /// <param name="targetType">バインド ソース プロパティの型</param>
        /// <param name="parameter">使用するコンバーター パラメーター</param>
        /// <param name="culture">コンバーターで使用するカルチャ</param>
        /// <returns>変換された値。変換できない場合は、<see langword="null"/> を返します。</returns>
        public object ConvertBack(
            object value
            , Type targetType
            , object parameter
            , CultureInfo culture)
        {
            // Display only. The binding must be OneWay.
            throw new NotImplementedException("ConvertBack");
        }
        #endregion IValueConverter メンバ

        #region Helper methods

        /// <summary>
        /// <see cref="EnumViewItem.EnumValue"/> のタイプを変換します。
        /// </summary>
        /// <param name="item">型を変換する<see cref="EnumViewItem"/>です。</param>
        /// <param name="converter"><see cref="TypeConverter"/>は、指定された型が他の型に変換できるかどうかに基づいて、
        /// 型間の変換をサポートする型コンバーターに対して、共通の生成関数を提供します。</param>
        private static void InsertItemHelper(
            EnumViewItem item
            , TypeConverter converter)
        {
            // コンバーターが無効
            if (converter == null)
            {
                return;
            }
            // アイテムが無効
            if (item == null)
            {
                return;
            }
            if (item.EnumValue == null)
            {
                return;
            }

            // 変換可否
            if (!converter.CanConvertFrom(item.EnumValue.GetType()))
            {
                return;
            }
            try
            {
                // 変換
                item.EnumValue =
                    converter.ConvertFrom(
                        null
                        , CultureInfo.InvariantCulture
                        , item.EnumValue);
            }
            catch (FormatException)
            {
                // 変換できない場合は元の値のまま
            }
        }
        #endregion Helper methods
    }
}
