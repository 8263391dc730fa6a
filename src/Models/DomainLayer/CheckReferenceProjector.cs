/*
 * Marks the chosen reference projector by switching it to a test pattern and filling its screen
 * white; Hide switches the test pattern off again.
 */
using System;
using System.Drawing;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    /// <summary>
    /// 選択した基準プロジェクターがどれかを、その画面を白くして確認させるクラス
    /// </summary>
    public class CheckReferenceProjector
    {
        private readonly TestPatternProjection _testPatternProjection = new TestPatternProjection();

        /// <summary>
        /// 基準プロジェクターをテストパターンにして、画面を白で塗りつぶす
        /// </summary>
        /// <param name="referenceProjector">基準プロジェクター</param>
        public void Show(Projector referenceProjector)
        {
            if (referenceProjector == null) { throw new ArgumentNullException(nameof(referenceProjector)); }
            // The test pattern is forced on before drawing, and the white fill and Flip follow it,
            // in the same order as NumberProjection.Show.
            UserCommandUtilities.ForceSendSetTestPattern(referenceProjector.UserCommand, TestPatternMode.RasterHalfWhite, true);
            _testPatternProjection.FillScreen(referenceProjector, Color.White);
            referenceProjector.DrawPattern.Flip();
        }

        /// <summary>
        /// 確認表示をやめる(テストパターンを解除する)
        /// </summary>
        /// <param name="referenceProjector">基準プロジェクター</param>
        public void Hide(Projector referenceProjector)
        {
            if (referenceProjector == null) { throw new ArgumentNullException(nameof(referenceProjector)); }
            // Only the test pattern is switched off; the white drawing is not cleared here.
            UserCommandUtilities.SendSetTestPattern(referenceProjector.UserCommand, TestPatternMode.TestPatternOff, false);
        }
    }
}
