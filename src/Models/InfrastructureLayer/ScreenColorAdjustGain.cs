/*
 * Stores red, green and blue gains that are fixed at construction, as given and with no range
 * check.
 */
namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// スクリーンカラー調整ゲイン (赤、緑、青) を表します。
    /// </summary>
    public class ScreenColorAdjustGain
    {
        public int Red { get; }

        public int Green { get; }

        public int Blue { get; }

        public ScreenColorAdjustGain(int red, int green, int blue)
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }
    }
}
