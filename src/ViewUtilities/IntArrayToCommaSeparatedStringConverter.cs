/*
 * Joins the bound values of a multi-binding into one comma-separated string and splits such a
 * string back into integers, one per binding target. Convert keeps a slot for every value and
 * leaves null or UnsetValue slots empty. ConvertBack turns empty or unparsable parts into null, so
 * "1,,3" converts both ways with {1, null, 3}.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace MultiProjectionAutoAlignment.ViewUtilities
{
    /// <summary>
    /// 複数の値を","で区切った文字列に変換し、","で区切った文字列を整数の配列に戻すクラスの定義を行います。
    /// </summary>
    public class IntArrayToCommaSeparatedStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// 要素の値を","で区切った文字列にCastします。
        /// </summary>
        /// <param name="values">入力値</param>
        /// <param name="targetType">対象タイプ</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">カルチャ情報</param>
        /// <returns>変換後の値</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 変換不能な場合は空文字を返却します。
            if (values == null)
            {
                return string.Empty;
            }

            // 変換可能な要素がない場合は空文字を返却します。
            if (!values.Any(value => !this.IsNullValue(value)))
            {
                // When every value is null or UnsetValue, the result is an empty string rather
                // than bare commas such as ",,".
                return string.Empty;
            }

            // 変換します。
            var sb = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                if (0 < i) { sb.Append(','); }
                // Values are written with their own ToString, so non-integer values pass through
                // as text; the culture argument is not used.
                if (!this.IsNullValue(values[i])) { sb.Append(values[i].ToString()); }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Nullもしくは、UnSetValueの判定を行います。
        /// </summary>
        /// <param name="value">判定対象</param>
        /// <returns>true : Null もしくは、 UnSetValue</returns>
        private bool IsNullValue(object value)
        {
            return
                value == null ||
                value == System.Windows.DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// 値を配列へ分離します。
        /// </summary>
        /// <param name="value">逆変換の対象の値</param>
        /// <param name="targetTypes">変換後の値タイプ</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">カルチャ情報</param>
        /// <returns>変換後の値</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string param))
            {
                return null;
            }

            if (string.IsNullOrEmpty(param))
            {
                return null;
            }

            string[] splited = param.Split(',');
            // A part count that differs from the number of targets, as with "1,2" for three
            // bindings, returns null.
            if (splited.Length != targetTypes.Length)
            {
                return null;
            }

            object[] values = new object[targetTypes.Length];
            for (int i = 0; i < splited.Length; i++)
            {
                // TryParse uses the current culture and integer style, so " 7 " parses to 7, while
                // "7.5" or "" becomes null.
                if (int.TryParse(splited[i], out int result))
                {
                    values[i] = result;
                }
                else
                {
                    values[i] = null;
                }
            }
            return values;
        }
    }
}
