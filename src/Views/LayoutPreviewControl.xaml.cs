/*
 * Draws a preview of a Rows by Columns layout as a UniformGrid of numbered cells, each a Border
 * holding a Viewbox with a Label. Any change to Rows, Columns, Stacks or CellThickness runs one
 * rebuild. The rebuild matches the cell count to Rows times Columns, aligns the grid by its shape,
 * and resets the border widths and caption of every cell. Cells are numbered from 1 in row-major
 * order, with an xN suffix when Stacks exceeds 1.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MultiProjectionAutoAlignment.Views
{
    /// <summary>
    /// LayoutPreviewControl.xaml の相互作用ロジック
    /// </summary>
    public partial class LayoutPreviewControl : UserControl
    {
        /// <summary>
        /// Rows, Columns and Stacks default to 1 and must be at least 1. ValidatePositiveInteger
        /// rejects 0 and negative values, and WPF then throws ArgumentException on the set, so
        /// Columns is never 0 when used as a divisor below.
        /// </summary>
        public static readonly DependencyProperty RowsProperty
            = DependencyProperty.Register(
                "Rows"
                ,typeof(int)
                ,typeof(LayoutPreviewControl)
                ,new UIPropertyMetadata(1, OnStaticProptertyChanged)
                ,ValidatePositiveInteger
                );

        public static readonly DependencyProperty ColumnsProperty
            = DependencyProperty.Register(
                "Columns"
                , typeof(int)
                , typeof(LayoutPreviewControl)
                , new UIPropertyMetadata(1, OnStaticProptertyChanged)
                , ValidatePositiveInteger
                );

        public static readonly DependencyProperty StacksProperty
            = DependencyProperty.Register(
                "Stacks"
                , typeof(int)
                , typeof(LayoutPreviewControl)
                , new UIPropertyMetadata(1, OnStaticProptertyChanged)
                , ValidatePositiveInteger
                );

        /// <summary>
        /// Not validated; the value is used as-is for outer borders and halved for inner ones.
        /// </summary>
        public static readonly DependencyProperty CellThicknessProperty
            = DependencyProperty.Register(
                "CellThickness"
                , typeof(double)
                , typeof(LayoutPreviewControl)
                , new UIPropertyMetadata(1d, OnStaticProptertyChanged)
            );

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LayoutPreviewControl()
        {
            InitializeComponent();
        }

        public int Rows
        {
            get
            {
                return (int)this.GetValue(RowsProperty);
            }
            set
            {
                this.SetValue(RowsProperty, value);
            }
        }

        public int Columns
        {
            get
            {
                return (int)this.GetValue(ColumnsProperty);
            }
            set
            {
                this.SetValue(ColumnsProperty, value);
            }
        }

        public int Stacks
        {
            get
            {
                return (int)this.GetValue(StacksProperty);
            }
            set
            {
                this.SetValue(StacksProperty, value);
            }
        }

        public double CellThickness
        {
            get
            {
                return (double)this.GetValue(CellThicknessProperty);
            }
            set
            {
                this.SetValue(CellThicknessProperty, value);
            }
        }

        /// <summary>
        /// 「1」以上？
        /// </summary>
        private static bool ValidatePositiveInteger(object value)
        {
            // The cast assumes an int, as all three registrations that use this validator are
            // int-typed.
            return 0 < (int)value;
        }

        /// <summary>
        /// 静的プロパティ変更イベント
        /// </summary>
        /// <param name="obj">プロパティが変更されたインスタンス</param>
        /// <param name="e"  >変更されたプロパティのデータ</param>
        private static void OnStaticProptertyChanged(
              DependencyObject obj
            , DependencyPropertyChangedEventArgs e
            )
        {
            if (obj is LayoutPreviewControl classInstance)
            {
                classInstance.OnProptertyChanged(e);
            }
        }

        /// <summary>
        /// プロパティ変更イベント
        /// </summary>
        /// <param name="e">変更されたプロパティのデータ</param>
        private void OnProptertyChanged(
            DependencyPropertyChangedEventArgs e
            )
        {
            // Change callbacks do not fire for default values, so nothing here runs until one of
            // the four properties is set. The grid dimensions are copied first, then the children
            // follow.
            if (e.Property == RowsProperty)
            {
                this.uniformGrid.Rows = (int)e.NewValue;
            }
            else if (e.Property == ColumnsProperty)
            {
                this.uniformGrid.Columns = (int)e.NewValue;
            }


            int needRows    = this.Rows;
            int needColumns = this.Columns;
            int needStacks  = this.Stacks;
            // Example: Rows 2 and Columns 3 need 6 cells. Growing from 4 adds 2 at the end, and
            // shrinking from 8 removes the last 2, so existing cells keep their positions.
            int needCount   = needRows * needColumns;

            // コントロール数を調整する
            if (this.uniformGrid.Children.Count < needCount)
            {
                // 不足分生成

                for (int i = this.uniformGrid.Children.Count; i < needCount; i++)
                {
                    // コントロール生成
                    var border = new Border() { BorderThickness = new Thickness(1) };
                    // The Border thickness of 1 set above is replaced in the loop below; labels
                    // start empty and get their text there too.
                    var viewbox = new Viewbox();
                    var label = new Label() { Content = string.Empty };

                    viewbox.Child = label;
                    border.Child = viewbox;

                    // グリッドへ登録
                    this.uniformGrid.Children.Add(border);
                }
            }
            else if (needCount < this.uniformGrid.Children.Count)
            {
                // 過剰分削除
                this.uniformGrid.Children.RemoveRange(needCount, this.uniformGrid.Children.Count - needCount);
            }

            // 表示位置
            if (needColumns < needRows)
            {
                // When Rows exceeds Columns the layout is tall, so the grid is centred
                // horizontally and stretched vertically. Wider layouts do the reverse, and square
                // ones stretch both ways.
                this.uniformGrid.HorizontalAlignment = HorizontalAlignment.Center;
                this.uniformGrid.VerticalAlignment = VerticalAlignment.Stretch;
            }
            else if (needRows < needColumns)
            {
                this.uniformGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                this.uniformGrid.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                this.uniformGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                this.uniformGrid.VerticalAlignment = VerticalAlignment.Stretch;
            }

            double thickness = this.CellThickness;
            // Outer edges get the full thickness and inner edges half, so two neighbouring cells
            // add up to one full line. Example: CellThickness 2 in a 2 by 3 grid gives cell 1 left
            // 2, top 2, right 1, bottom 1.
            double thicknessHalf = thickness / 2;

            for (int i = 0; i < this.uniformGrid.Children.Count; i++)
            {
                int index = i + 1;
                // Row-major position: with Columns 3, i 4 gives row 1, column 1, which is cell 5
                // in the middle of the second row.
                int iRow = i / needColumns;
                int iColumn = i % needColumns;

                string content = string.Format(CultureInfo.InvariantCulture, "{0}", index);
                // Example: Stacks 2 turns the captions into 1x2, 2x2 and so on, while Stacks 1
                // shows only the number. Invariant culture keeps the digits independent of locale.
                if (1 < needStacks)
                {
                    // スタック数表記
                    content += string.Format(CultureInfo.InvariantCulture, "x{0}", needStacks);
                }

                var borderThickness = new Thickness(
                        (iColumn == 0             ) ? thickness     : thicknessHalf
                      , (iRow == 0                ) ? thickness     : thicknessHalf
                      , (iColumn == needColumns - 1) ? thickness     : thicknessHalf
                      , (iRow == needRows - 1     ) ? thickness     : thicknessHalf
                    );

                // The casts rely on every child having been created above as a Border holding a
                // Viewbox holding a Label.
                var border = (Border)this.uniformGrid.Children[i];
                var viewbox = (Viewbox)border.Child;
                var label = (Label)viewbox.Child;

                border.BorderThickness = borderThickness;
                label.Content = content;
                label.Foreground = Brushes.Yellow;
            }
        }
    }
}
