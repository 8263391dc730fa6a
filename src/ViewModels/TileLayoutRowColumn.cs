using System.Globalization;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// タイルレイアウトのRow&Columnの値を保持します。
    /// </summary>
    public class TileLayoutRowColumn
    {
        #region properties

        /// <summary>
        /// 行数を取得または設定します。
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 列数を取得または設定します。
        /// </summary>
        public int Column { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// <see cref="TileLayoutRowColumn()"/> のインスタンスを初期化します。
        /// </summary>
        public TileLayoutRowColumn()
            : this(1, 1)
        {
        }

        /// <summary>
        /// <see cref="TileLayoutRowColumn(int, int)"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="row">行数。</param>
        /// <param name="column">列数。</param>
        public TileLayoutRowColumn(int row, int column)
        {
            // No range check is made, so zero or negative counts are stored as given; the
            // parameterless constructor gives 1x1.
            Row = row;
            Column = column;
        }

        /// <summary>
        /// 現在のインスタンスの文字列表現を返します。
        /// </summary>
        /// <returns>"Row x Column" の文字列。</returns>
        public override string ToString()
        {
            // Invariant culture keeps the text fixed across locales, for example "2x3" for two
            // rows and three columns.
            return string.Format(CultureInfo.InvariantCulture, "{0}x{1}", Row, Column);
        }

        /// <summary>
        /// 引数によって示される行数・列数と現在のインスタンスの行数・列数が等しいか調べます。
        /// </summary>
        /// <param name="row">行数。</param>
        /// <param name="column">列数。</param>
        /// <returns>引数によって示される行数・列数と現在のインスタンスの行数・列数が等しければ true。さもなくば false。</returns>
        public bool EqualRowColumn(int row, int column)
        {
            // Compares values only; two instances are not compared with each other through Equals.
            return (this.Row == row) && (this.Column == column);
        }
        #endregion
    }
}
