/*
 * Shows a number in white on a black screen so each physical projector can be matched to its
 * number. Show switches on a test pattern and draws the number, and Hide switches the test pattern
 * off.
 */
using System;
using System.Drawing;
using System.Globalization;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// プロジェクターを見分けるために、プロジェクターに番号を投影するクラス
    /// </summary>
    public class NumberProjection
    {
        private readonly TestPatternProjection _testPatternProjection = new TestPatternProjection();

        /// <summary>
        /// 番号を、テストパターンで黒画面の中央に白で投影する
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        /// <param name="number">番号</param>
        public void Show(Projector projector, int number)
        {
            if (projector == null) { throw new ArgumentNullException(nameof(projector)); }
            UserCommandUtilities.ForceSendSetTestPattern(projector.UserCommand, TestPatternMode.RasterHalfWhite, true);
            _testPatternProjection.FillScreen(projector, Color.Black);
            // 描画位置は文字列の左上なので、文字列の大きさの半分だけ中央から戻す
            var text = number.ToString(CultureInfo.InvariantCulture);
            var size = projector.DrawPattern.CalcTextSize(text, Point.Empty).Size;
            // Example: a 1920x1080 panel and a 100x150 text size give a top-left of (910, 465);
            // integer division drops any half pixel.
            var topLeft = new Point((projector.PanelSize.Width - size.Width) / 2, (projector.PanelSize.Height - size.Height) / 2);
            projector.DrawPattern.DrawText(text, topLeft, Color.White, true);
            projector.DrawPattern.Flip();
        }

        /// <summary>
        /// 番号の投影をやめる(テストパターンを解除する)
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        public void Hide(Projector projector)
        {
            if (projector == null) { throw new ArgumentNullException(nameof(projector)); }
            // The black screen and the number are left as drawn; only the test pattern is turned
            // off.
            UserCommandUtilities.SendSetTestPattern(projector.UserCommand, TestPatternMode.TestPatternOff, false);
        }
    }
}
