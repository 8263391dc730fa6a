using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// ブール値を待機カーソルに変換するコンバーターです。
    /// </summary>
    public sealed class BooleanToWaitCursorConverter : IValueConverter
    {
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
            // true gives the wait cursor. false gives null, which returns the target to its
            // default cursor.
            if (value is bool boolValue)
            {
                if (!boolValue)
                {
                    return null;
                }
                return Cursors.Wait;
            }
            // Values that are not bool leave the binding unset, so the fallback or default value
            // is used.
            return DependencyProperty.UnsetValue;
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
            // Binding back from a cursor is not supported. The binding must be OneWay.
            throw new NotImplementedException();
        }
    }
}
