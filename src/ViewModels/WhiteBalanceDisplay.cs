/*
 * Pairs a display label with a camera white balance mode value. The shared WhiteBalanceModeTypes
 * array holds five fixed entries, one per listed mode. It is built once when the type is first
 * initialized, so each label is read from the language resource at that moment and is not read
 * again by this class.
 */
using MultiProjectionAutoAlignment.Languages;
using EdsdkLib;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// ホワイトバランスの表示およびモード変更を行うクラスのビューモデルです。
    /// </summary>
    public class WhiteBalanceDisplay
    {
        /// <summary>
        /// ホワイトバランスのモードです。
        /// </summary>
        public EdsdkLib.Edsdk.WhiteBalance WhiteBalanceMode { get; private set; }

        /// <summary>
        /// ホワイトバランスに表示するテキストです。
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="label">ホワイトバランスに表示するテキストです。</param>
        /// <param name="whiteBalance">ホワイトバランスのモードです。</param>
        public WhiteBalanceDisplay(string label, EdsdkLib.Edsdk.WhiteBalance whiteBalance)
        {
            // Both values are stored as given and can only be read from outside the class.
            Label = label;
            WhiteBalanceMode = whiteBalance;
        }

        /// <summary>
        /// ホワイトバランスを変更するラベルのリストです。
        /// </summary>
        public static WhiteBalanceDisplay[] WhiteBalanceModeTypes = new WhiteBalanceDisplay[]
        {
            new WhiteBalanceDisplay(LanguageResource.Instance.SelectCameraPage_Cloudy, EdsdkLib.Edsdk.WhiteBalance.Cloudy),//曇り
            new WhiteBalanceDisplay(LanguageResource.Instance.SelectCameraPage_Daylight, EdsdkLib.Edsdk.WhiteBalance.Daylight),//晴れ
            new WhiteBalanceDisplay(LanguageResource.Instance.SelectCameraPage_Shade, EdsdkLib.Edsdk.WhiteBalance.Shade),//日陰
            new WhiteBalanceDisplay(LanguageResource.Instance.SelectCameraPage_Tangsten, EdsdkLib.Edsdk.WhiteBalance.Tangsten),//白熱
            new WhiteBalanceDisplay(LanguageResource.Instance.SelectCameraPate_Fluorescent, EdsdkLib.Edsdk.WhiteBalance.Fluorescent)//蛍光灯
        };
    }
}
