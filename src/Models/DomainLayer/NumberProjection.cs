using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// プロジェクターを見分けるために、各プロジェクターに番号(1から)を投影するクラス
    /// </summary>
    public class NumberProjection
    {
        private readonly TestPatternProjection _testPatternProjection = new TestPatternProjection();

        /// <summary>
        /// 並び順の番号を、テストパターンで黒画面の中央に白で投影する
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        public void ProjectNumbers(IEnumerable<Projector> projectors)
        {
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }
            foreach (var (projector, index) in projectors.Select((b, i) => (b, i)))
            {
                UserCommandUtilities.ForceSendSetTestPattern(projector.UserCommand, TestPatternMode.RasterHalfWhite, true);
                _testPatternProjection.FillScreen(projector, Color.Black);
                var center = new Point(projector.PanelSize.Width / 2, projector.PanelSize.Height / 2);
                projector.DrawPattern.DrawText((index + 1).ToString(CultureInfo.InvariantCulture), center, Color.White, true);
                projector.DrawPattern.Flip();
            }
        }

        /// <summary>
        /// 番号の投影をやめる(テストパターンを解除する)
        /// </summary>
        /// <param name="projectors">プロジェクター</param>
        public void Clear(IEnumerable<Projector> projectors)
        {
            if (projectors == null) { throw new ArgumentNullException(nameof(projectors)); }
            foreach (Projector projector in projectors)
            {
                UserCommandUtilities.SendSetTestPattern(projector.UserCommand, TestPatternMode.TestPatternOff, false);
            }
        }
    }
}
