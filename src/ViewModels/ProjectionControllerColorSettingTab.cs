/*
 * Holds a projector's colour settings for binding: an image mode, a sharpness value, a screen
 * colour adjust mode, and red, green and blue gains for that adjustment. All six values are
 * nullable and start as null. Import copies them from another instance of this class with no value
 * mapping, unlike the basic control tab's input source. Clear resets all six to null by importing
 * from a fresh instance.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    public class ProjectionControllerColorSettingTab :
        BindableBase
    {
        /// <summary>
        /// フィールド変数定義
        /// </summary>
        private ImageMode? _imageMode;
        /// <summary>
        /// Sharpness is an unchecked int, so any value, including a negative one, is stored as
        /// given.
        /// </summary>
        private int? _sharpness;
        /// <summary>
        /// Exposed through the ScreenColorAdjustMode property.
        /// </summary>
        private ScreenColorAdjustMode? _screenColorAdjustMode;
        /// <summary>
        /// The three gains are stored independently of ScreenColorAdjustMode. Setting a gain does
        /// not change the mode, and a null mode does not clear the gains.
        /// </summary>
        private int? _screenColorAdjustGainRed;
        private int? _screenColorAdjustGainGreen;
        private int? _screenColorAdjustGainBlue;

        /// <summary>
        /// 画像モードを取得・設定する。
        /// [バインド用]
        /// </summary>
        public ImageMode? ImageMode
        {
            get
            {
                return _imageMode;
            }
            set
            {
                SetProperty(ref _imageMode, value);
            }
        }
        /// <summary>
        /// 鮮鋭度を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? Sharpness
        {
            get
            {
                return _sharpness;
            }
            set
            {
                SetProperty(ref _sharpness, value);
            }
        }
        /// <summary>
        /// スクリーンカラー調整有効を取得・設定する。
        /// [バインド用]
        /// </summary>
        public ScreenColorAdjustMode? ScreenColorAdjustMode
        {
            get
            {
                return _screenColorAdjustMode;
            }
            set
            {
                SetProperty(ref _screenColorAdjustMode, value);
            }
        }
        /// <summary>
        /// スクリーンカラー調整ゲイン(赤)を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? ScreenColorAdjustGainRed
        {
            get
            {
                return _screenColorAdjustGainRed;
            }
            set
            {
                SetProperty(ref _screenColorAdjustGainRed, value);
            }
        }
        /// <summary>
        /// スクリーンカラー調整ゲイン(緑)を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? ScreenColorAdjustGainGreen
        {
            get
            {
                return _screenColorAdjustGainGreen;
            }
            set
            {
                SetProperty(ref _screenColorAdjustGainGreen, value);
            }
        }
        /// <summary>
        /// スクリーンカラー調整ゲイン(青)を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? ScreenColorAdjustGainBlue
        {
            get
            {
                return _screenColorAdjustGainBlue;
            }
            set
            {
                SetProperty(ref _screenColorAdjustGainBlue, value);
            }
        }

        /// <summary>
        /// ViewModelにモデルの値をコピーする。
        /// [バインド用]
        /// </summary>
        public void Import(ProjectionControllerColorSettingTab src)
        {
            // A null src throws before any property is written, leaving the current values
            // unchanged.
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            // Values are copied in declaration order through the setters, so each property goes
            // through SetProperty separately. A new property needs a line here as well for Import
            // and Clear to cover it.
            this.ImageMode = src.ImageMode;
            this.Sharpness = src.Sharpness;
            this.ScreenColorAdjustMode = src.ScreenColorAdjustMode;
            this.ScreenColorAdjustGainRed = src.ScreenColorAdjustGainRed;
            this.ScreenColorAdjustGainGreen = src.ScreenColorAdjustGainGreen;
            this.ScreenColorAdjustGainBlue = src.ScreenColorAdjustGainBlue;
        }

        /// <summary>
        /// ViewModelの値をクリアする。
        /// [バインド用]
        /// </summary>
        public void Clear()
        {
            // The fresh instance holds null in all six fields, so this sets every property back to
            // null. For example, a Sharpness of 5 reads null afterwards.
            Import(new ProjectionControllerColorSettingTab());
        }
    }
}
