/*
 * Draws test patterns on projectors. It can fill one projector's whole panel with a single colour,
 * and for a white balance check it fills each projector with white and shows the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// Web API でプロジェクターにテストパターンを描画するクラス
    /// </summary>
    public class TestPatternProjection
    {
        /// <summary>
        /// パネル全体を指定色で塗りつぶす。表示するには続けて <c>DrawPattern.Flip()</c> を呼ぶ
        /// </summary>
        /// <param name="projector">プロジェクター</param>
        /// <param name="color">塗りつぶす色</param>
        public void FillScreen(Projector projector, Color color)
        {
            if (projector == null) { throw new ArgumentNullException(nameof(projector)); }
            // The rectangle starts at the origin and spans the panel size, so it covers the whole
            // panel.
            projector.DrawPattern.FillRectangle(new[] { new Rectangle(Point.Empty, projector.PanelSize) }, color, true);
        }

        /// <summary>
        /// ホワイトバランス確認用に、全プロジェクターを白で塗りつぶして表示する
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        public void TestPatternProjectionForCheckWhiteBalance(IEnumerable<Projector> projectors)
        {
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }
            foreach (Projector projector in projectors)
            {
                FillScreen(projector, Color.White);
                // Each projector is flipped right after its own fill, so it displays before the
                // next projector is drawn.
                projector.DrawPattern.Flip();
            }
        }
    }
}
