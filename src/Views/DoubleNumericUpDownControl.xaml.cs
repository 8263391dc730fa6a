/*
 * Numeric up/down box for decimal values held as text. The up and down buttons parse Text, add or
 * subtract ChangeValue, clamp the result to MinValue..MaxValue, write it back and run Command.
 * Pressing Return copies the last text typed into the inner box into Text, clamps it the same way
 * and runs EnterCommand. Changes to the Text property are pushed into the inner text box, whose
 * TextChanged keeps tmpText current. Text that fails to parse makes the buttons and Return do
 * nothing beyond copying the typed text.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MultiProjectionAutoAlignment.Views
{
  /// <summary>
  /// DoubleNumericUpDownControl.xaml の相互作用ロジック
  /// </summary>
  public partial class DoubleNumericUpDownControl : UserControl
  {
    // Actionメソッドに渡すParameterのプロパティ
    [Bindable(true), Category("Action"), Localizability(LocalizationCategory.NeverLocalize)]
    public object CommandParameter { get; set; }

    #region Dependenceプロパティ

    /// <summary>
    /// Defaults come from the private constants below: limits of -999999.999 and 999999.999, step
    /// 1, both buttons enabled and 10 characters.
    /// </summary>
    public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(DoubleNumericUpDownControl), new PropertyMetadata(defaultMinValue));
    public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(DoubleNumericUpDownControl), new PropertyMetadata(defaultMaxValue));
    /// <summary>
    /// Text binds two-way by default, and its change callback mirrors each new value into the inner
    /// text box.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DoubleNumericUpDownControl), new FrameworkPropertyMetadata(string.Empty, OnTextPropertyChanged) { BindsTwoWayByDefault = true });
    public static readonly DependencyProperty ChangeValueProperty = DependencyProperty.Register("ChangeValue", typeof(double), typeof(DoubleNumericUpDownControl), new PropertyMetadata(defaultChangeValue));
    public static readonly DependencyProperty IsEnabledUpButtonProperty = DependencyProperty.Register("IsEnabledUpButton", typeof(bool), typeof(DoubleNumericUpDownControl), new PropertyMetadata(defaultIsEnabledUpButton));
    public static readonly DependencyProperty IsEnabledDownButtonProperty = DependencyProperty.Register("IsEnabledDownButton", typeof(bool), typeof(DoubleNumericUpDownControl), new PropertyMetadata(defaultIsEnabledDownButton));
    public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(DoubleNumericUpDownControl), new PropertyMetadata(defaultMaxLength));
    /// <summary>
    /// Command runs after each button step and EnterCommand after Return, both with
    /// CommandParameter; either may be null.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(DoubleNumericUpDownControl));
    public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(DoubleNumericUpDownControl));

    public ICommand Command
    {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }

    public ICommand EnterCommand
    {
      get { return (ICommand)GetValue(EnterCommandProperty); }
      set { SetValue(EnterCommandProperty, value); }
    }

    [Category("Common Properties"), Description("最大値"), EditorBrowsable(EditorBrowsableState.Always)]
    public double MaxValue
    {
      get => (double)GetValue(MaxValueProperty);
      // Values above 999999.999 are stored as 999999.999. This clamp runs only through this
      // wrapper, not through SetValue or a binding on MaxValueProperty.
      set => SetValue(MaxValueProperty, value <= defaultMaxValue ? value : defaultMaxValue);
    }

    [Category("Common Properties"), Description("最少値"), EditorBrowsable(EditorBrowsableState.Always)]
    public double MinValue
    {
      get => (double)GetValue(MinValueProperty);
      // Values below -999999.999 are raised to it, again only through this wrapper.
      set => SetValue(MinValueProperty, defaultMinValue <= value ? value : defaultMinValue);
    }

    [Category("Common Properties"), Description("変動量"), EditorBrowsable(EditorBrowsableState.Always)]
    public double ChangeValue
    {
      get => (double)GetValue(ChangeValueProperty);
      // Steps below 1, including 0 and negative values, become 1; a step of 0.5 set here is stored
      // as 1.
      set => SetValue(ChangeValueProperty, defaultChangeValue <= value ? value : defaultChangeValue);
    }

    [Category("Common Properties"), Description("数値文字列"), EditorBrowsable(EditorBrowsableState.Always)]
    public string Text
    {
      get => (string)GetValue(TextProperty);
      set => SetValue(TextProperty, value);
    }

    [Category("Common Properties"), Description("上ボタン押下可否"), EditorBrowsable(EditorBrowsableState.Always)]
    public bool IsEnabledUpButton
    {
      get => (bool)GetValue(IsEnabledUpButtonProperty);
      set => SetValue(IsEnabledUpButtonProperty, value);
    }

    [Category("Common Properties"), Description("下ボタン押下可否"), EditorBrowsable(EditorBrowsableState.Always)]
    public bool IsEnabledDownButton
    {
      get => (bool)GetValue(IsEnabledDownButtonProperty);
      set => SetValue(IsEnabledDownButtonProperty, value);
    }

    [Category("Common Properties"), Description("入力可能文字数"), EditorBrowsable(EditorBrowsableState.Always)]
    public int MaxLength
    {
      get => (int)GetValue(MaxLengthProperty);
      set => SetValue(MaxLengthProperty, value);
    }
    #endregion

    private static void OnTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (sender is DoubleNumericUpDownControl parent)
      {
        // A null new value clears the inner box rather than throwing.
        parent.textControl.Text = e.NewValue == null ? string.Empty : e.NewValue.ToString();
      }
    }

    private const double defaultMinValue = -999999.999;
    private const double defaultMaxValue = 999999.999;
    private const int defaultMaxLength = 10;
    private const double defaultChangeValue = 1;
    /// <summary>
    /// Optional sign, 1 to 6 integer digits, a decimal point and at most one decimal. "12.5" and
    /// "12." pass, while "12,5", "12.55" and "1234567.0" fail.
    /// </summary>
    private const string numericPattern = @"^[+-]?\d{1,6}\.\d{0,1}$";
    /// <summary>
    /// Whole numbers only: an optional sign and 1 to 6 digits, so "-42" passes and "1234567" fails.
    /// </summary>
    private const string numericIntegerPattern = @"^[+-]?\d{1,6}$";
    private const bool defaultIsEnabledUpButton = true;
    private const bool defaultIsEnabledDownButton = true;
    /// <summary>
    /// Last text seen in the inner box. TextControl_TextChanged keeps it current, and Return
    /// commits it to Text.
    /// </summary>
    string tmpText = "";

    public DoubleNumericUpDownControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// up Button
    /// </summary>
    private void OnUpButtonClick(object sender, RoutedEventArgs e)
    {
      // Text that does not parse leaves the value unchanged and does not run Command.
      double? value = TryParseText(Text);
      if (value == null) return;
      // Clamp after the step: with Text "999999" and ChangeValue 1, 1000000 exceeds MaxValue and
      // becomes 999999.999.
      double? result = value + ChangeValue;
      if (result > MaxValue) result = MaxValue;
      if (result < MinValue) result = MinValue;
      Text = result.ToString();
      Command?.Execute(CommandParameter);
    }

    /// <summary>
    /// down Button
    /// </summary>
    private void OnDownButtonClick(object sender, RoutedEventArgs e)
    {
      // Same as the up button, with the step subtracted: Text "12.5" and ChangeValue 1 give
      // "11.5".
      double? value = TryParseText(Text);
      if (value == null) return;
      double? result = value - ChangeValue;
      if (result > MaxValue) result = MaxValue;
      if (result < MinValue) result = MinValue;
      Text = result.ToString();
      Command?.Execute(CommandParameter);
    }

    /// <summary>
    /// 文字列Double値に変更
    /// </summary>
    private static double? TryParseText(string str)
    {
      // Null, empty or whitespace-only text gives null.
      if (str == null) return null;
      var value = str.Trim();
      if (string.IsNullOrEmpty(value)) return null;
      // Text must match one of the two patterns. "12.5", "12." and "-42" go on to parsing, while
      // "12.55" and "1e3" return null.
      if (!Regex.IsMatch(value, numericPattern)
              && !Regex.IsMatch(value, numericIntegerPattern))
      {
        return null;
      }
      // double.TryParse uses the current culture; the patterns above let only a decimal point
      // through.
      bool result = double.TryParse(value, out double parsed);
      // A failed parse also gives null, which both buttons and Return treat as nothing to do.
      return result ? parsed : null;
    }

    /// <summary>
    /// TextBoxでキーが押されたとき
    /// </summary>
    private void TextControl_KeyDown(object sender, KeyEventArgs e)
    {
      // Only Return acts; any other key leaves Text as it was.
      if (e.Key == Key.Return)
      {
        // Text takes the typed text before parsing. Even text that then fails to parse is kept in
        // Text, but clamping and EnterCommand are skipped.
        Text = tmpText;
        var value = TryParseText(this.Text);
        if (value == null) return;
        // Clamp to MaxValue, then to MinValue. Both are doubles, so the type patterns always
        // match. With MaxValue 100, a typed 500 becomes 100.
        var result = this.MaxValue is double max && value > max ? max : value;
        result = this.MinValue is double min && result < min ? min : result;
        this.Text = result.ToString();
        EnterCommand?.Execute(CommandParameter);
      }
    }

    private void TextControl_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Only a TextBox sender updates tmpText.
      if(sender is TextBox t)
      {
        tmpText = t.Text;
      }
    }
  }
}
