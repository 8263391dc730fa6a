/*
 * Maps an enum-like source value to a bool for radio-button style bindings. Convert compares the
 * source value with the converter parameter after converting that parameter to the source's type.
 * ConvertBack returns the parameter converted to the target type when the value is true, and
 * DependencyProperty.UnsetValue otherwise so the source is left unchanged. Both directions convert
 * with TypeDescriptor converters in the invariant culture, so the parameter can be given as an
 * enum name string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// <see cref="Enum"/> とブールインターフェイスコンバーターのクラスです。
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
    {
        #region Methods

        /// <summary>コンバートメソッド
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
            // 入力値確認
            if (value is null)
            {
                // UnsetValue tells the binding there is no value, so the target keeps its fallback
                // rather than getting false.
                return DependencyProperty.UnsetValue;
            }
            // targetType 確認
            if (targetType == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // parameter 確認
            if (parameter is null)
            {
                return DependencyProperty.UnsetValue;
            }
            // value の型をもとに、変換子（コンバーター）を取得
            TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
            // parameter の型の 変換可否
            if (!converter.CanConvertFrom(parameter.GetType()))
            {
                // For example, an enum source with the string parameter "Auto" passes, because the
                // enum converter accepts strings.
                return DependencyProperty.UnsetValue;
            }
            // Only FormatException is caught; any other exception from the conversion reaches the
            // binding engine.
            try
            {
                // 文字列をもとに、コンバーター参照先の instance を生成
                var convertFrom =
                    converter.ConvertFrom(
                        null
                        , CultureInfo.InvariantCulture
                        , parameter);
                // Compares the boxed values. For example, source Mode.Auto with parameter "Auto"
                // gives true, and Mode.Manual gives false.
                return value.Equals(convertFrom);
            }
            // フォーマットエラー
            catch (FormatException)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>逆方向コンバートメソッド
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
            // parameter 確認
            if (parameter is null)
            {
                // Unlike Convert, a missing parameter throws here instead of returning UnsetValue.
                throw new ArgumentNullException(
                    nameof(parameter));
            }
            if (value is bool boolean)
            {
                // ラジオボタンにチェックが OFF のとき
                if (!boolean)
                {
                    // Unchecking a radio button writes nothing back. The newly checked button's
                    // ConvertBack sets the source instead.
                    return DependencyProperty.UnsetValue;
                }
                // targetType の型をもとに、変換子（コンバーター）を取得
                TypeConverter converter = TypeDescriptor.GetConverter(targetType);
                // parameter の 変換可否
                if (!converter.CanConvertFrom(parameter.GetType()))
                {
                    // A parameter type the converter cannot read also leaves the source unchanged.
                    return DependencyProperty.UnsetValue;
                }
                try
                {
                    // 文字列をもとに、コンバーター参照先の instance を生成
                    return
                        converter.ConvertFrom(
                            null
                            , CultureInfo.InvariantCulture
                            , parameter);
                }
                // フォーマットエラー
                catch (FormatException)
                {
                    return DependencyProperty.UnsetValue;
                }
            }
            // Non-bool values, such as null from a three-state control, leave the source
            // unchanged.
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods
    }
}
