/*
 * A user control that keeps a numeric string in its Text dependency property, which binds two-way
 * by default. It copies that string into the inner textControl and steps it by one through up and
 * down buttons. Each step parses Text with TryParseText, which accepts only an optional sign
 * followed by one to six digits. Text is left unchanged when parsing fails or the value already
 * sits at MaxValue or MinValue. The MaxValue and MinValue setters here clamp to ±999999, but only
 * for values set through these CLR properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// NumericUpDownControl.xaml の相互作用ロジック
    /// </summary>
    public partial class NumericUpDownControl : UserControl
    {
        /// <summary>
        /// 最小値Depeneceプロパティ
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int), typeof(NumericUpDownControl), new PropertyMetadata(defaultMinValue));

        /// <summary>
        /// 最大値Dependenceプロパティ
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(NumericUpDownControl), new PropertyMetadata(defaultMaxValue));

        /// <summary>
        /// テキストDependenceプロパティ
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(NumericUpDownControl), new FrameworkPropertyMetadata(string.Empty, OnTextPropertyChanged) { BindsTwoWayByDefault = true });

        /// <summary>
        /// 入力可能文字数プロパティ
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(NumericUpDownControl), new PropertyMetadata(defaultMaxLength));

        /// <summary>
        /// Defaultデバイスの数値下限値
        /// </summary>
        private const int defaultMinValue = -999999;

        /// <summary>
        /// Defaultデバイスの数値上限値
        /// </summary>
        private const int defaultMaxValue = 999999;

        /// <summary>
        /// Defaultデバイスの入力可能文字数
        /// </summary>
        private const int defaultMaxLength = 7;

        /// <summary>
        /// DefaultデバイスでTextに入力可能な文字列
        /// </summary>
        private const string numericPattern = @"^[+-]?\d{1,6}$";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NumericUpDownControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 最大値プロパティ
        /// </summary>
        [System.ComponentModel.Category("Common Properties")]
        [System.ComponentModel.Description("最大値")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int MaxValue
        {
            get
            {
                return (int)GetValue(MaxValueProperty);
            }
            set
            {
                // Values above 999999 are stored as 999999, e.g. 1000000 becomes 999999; smaller
                // values are stored unchanged.
                SetValue(MaxValueProperty, value <= defaultMaxValue ? value : defaultMaxValue);
            }
        }

        /// <summary>
        /// 最小値プロパティ
        /// </summary>
        [System.ComponentModel.Category("Common Properties")]
        [System.ComponentModel.Description("最少値")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int MinValue
        {
            get
            {
                return (int)GetValue(MinValueProperty);
            }
            set
            {
                // Values below -999999 are stored as -999999, e.g. -1000000 becomes -999999.
                SetValue(MinValueProperty, defaultMinValue <= value ? value : defaultMinValue);
            }
        }

        /// <summary>
        /// テキストプロパティ
        /// </summary>
        [System.ComponentModel.Category("Common Properties")]
        [System.ComponentModel.Description("数値文字列")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// 入力可能文字数プロパティ
        /// </summary>
        [System.ComponentModel.Category("Common Properties")]
        [System.ComponentModel.Description("入力可能文字数")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int MaxLength
        {
            get
            {
                return (int)GetValue(MaxLengthProperty);
            }
            set
            {
                SetValue(MaxLengthProperty, value);
            }
        }

        /// <summary>
        /// テキストプロパティ変更時のハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private static void OnTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDownControl control = sender as NumericUpDownControl;
            if (control != null)
            {
                // Runs for every Text change, including those made by the buttons and by bindings;
                // a null new value shows as an empty string in the inner text box.
                control.textControl.Text = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            }
        }

        /// <summary>
        /// 上キー押下時のハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnUpButtonClick(object sender, RoutedEventArgs e)
        {
            // Empty, non-numeric or over-long text such as "abc" or "1234567" yields null, and the
            // button then does nothing.
            int? value = TryParseText(Text);
            if (value == null)
            {
                return;
            }

            // At or above the limit nothing happens: with MaxValue 10, "9" becomes "10" but "10"
            // stays, and "15" also stays rather than being pulled down.
            if (MaxValue <= value)
            {
                return;
            }
            else
            {
                // Assigning Text goes through SetValue, so OnTextPropertyChanged updates the inner
                // text box and a two-way binding source receives the new string.
                Text = (value + 1).ToString();
            }
        }

        /// <summary>
        /// 下キー押下時のハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnDownButtonClick(object sender, RoutedEventArgs e)
        {
            int? value = TryParseText(Text);
            if (value == null)
            {
                return;
            }

            // Mirrors the up button: with MinValue 0, "1" becomes "0" while "0" and "-3" stay
            // unchanged.
            if (value <= MinValue)
            {
                return;
            }
            else
            {
                Text = (value - 1).ToString();
            }
        }

        /// <summary>
        /// intにTextのパース処理
        /// </summary>
        /// <param name="str">パース対象文字列</param>
        /// <returns>変換結果</returns>
        private static int? TryParseText(string str)
        {
            // Null and whitespace-only input both give null, so the buttons ignore them.
            if (str == null)
            {
                return null;
            }

            // Trimming lets " 42 " parse as 42.
            string value = str.Trim();

            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // The pattern allows an optional + or - and then one to six digits, so "+005" and "-0"
            // pass while "1234567" or "4.5" fail; any match lies within ±999999.
            if (!System.Text.RegularExpressions.Regex.IsMatch(value, numericPattern))
            {
                return null;
            }

            int parsed;
            // Turns the matched text into the number, e.g. "+005" gives 5 and "-0" gives 0.
            if (!int.TryParse(value, out parsed))
            {
                return null;
            }

            return parsed;
        }
    }
}
