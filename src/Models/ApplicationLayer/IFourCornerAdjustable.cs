using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.ViewModels;
using System.Drawing;

namespace MultiProjectionAutoAlignment.Models.ApplicationLayer
{
    /// <summary>
    /// Four-corner keystone editing for one projector; the points returned always hold all four
    /// corners, not just the selected one.
    /// </summary>
    public interface IFourCornerAdjustable
    {
        /// <summary>
        /// 四隅補正画面に矩形を描画する
        /// </summary>
        /// <param name="selectedCorner">補正対象になっている角</param>
        /// <param name="coordinates">各角の座標</param>
        void DrawAutoAdjustmentMarker(SelectedCornerPosition selectedCorner, FourPoints<Point> coordinates);

        /// <summary>
        /// 自動補正による新しい座標を求める
        /// </summary>
        /// <param name="selectedCorner"></param>
        /// <param name="adjustDirection"></param>
        /// <param name="adjustmentAmount"></param>
        /// <returns></returns>
        FourPoints<Point> CalcNewPosition(SelectedCornerPosition selectedCorner, FourDirectionType adjustDirection, int adjustmentAmount);

        /// <summary>
        /// 四隅補正の座標を適用する
        /// </summary>
        void ApplyFourCornerKeystone();

        /// <summary>
        /// 四隅補正パネルのクリックされた点を更新する
        /// </summary>
        /// <param name="selectedCorner"></param>
        /// <param name="clickedPoint"></param>
        /// <returns></returns>
        FourPoints<Point> FourCornerPointClicked(SelectedCornerPosition selectedCorner, Point clickedPoint);

        /// <summary>
        /// 指定した座標に投影位置を設定する
        /// </summary>
        /// <param name="pos"></param>
        void SetSpecifiedPosition(FourPoints<Point> pos);

        /// <summary>
        /// 指定した座標を取得する
        /// </summary>
        /// <returns></returns>
        FourPoints<Point> GetSpecifiedPosition();
    }
}
