/*
 * Holds one projector's edge-blending settings for binding. These are an on/off flag, a width and
 * a start position for each of the four edges, a marker flag, a colour-adjust flag, and red, green
 * and blue colour-adjust values. Every value is nullable, and a fresh instance holds null
 * throughout, so a value that was never filled reads as null rather than zero. Import copies all
 * fourteen values from another instance one by one through their setters. Clear reuses Import with
 * a fresh instance to reset everything to null.
 */
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    public class ProjectionControllerBlendingTab :
        BindableBase
    {
        /// <summary>
        /// フィールド変数定義
        /// </summary>
        private bool? _edgeBlendingEnabled;
        /// <summary>
        /// The four widths and the four start positions below pair up by edge: left, right, top and
        /// bottom each have one of each. Nothing here checks them against each other or against any
        /// range.
        /// </summary>
        private int? _edgeBlendingLeftWidth;
        private int? _edgeBlendingRightWidth;
        private int? _edgeBlendingTopWidth;
        private int? _edgeBlendingBottomWidth;
        private int? _edgeBlendingLeftStartPosition;
        private int? _edgeBlendingRightStartPosition;
        private int? _edgeBlendingTopStartPosition;
        private int? _edgeBlendingBottomStartPosition;
        /// <summary>
        /// The marker and colour-adjust flags are independent of EdgeBlendingEnabled. Nothing here
        /// ties them together, so the marker can be true while blending is false or null.
        /// </summary>
        private bool? _edgeBlendingMarkerEnabled;
        private bool? _edgeBlendingColorAdjustEnabled;
        /// <summary>
        /// The red, green and blue colour-adjust values are stored exactly as given, with no
        /// clamping or range check in this class.
        /// </summary>
        private int? _edgeBlendingColorAdjustRed;
        private int? _edgeBlendingColorAdjustGreen;
        private int? _edgeBlendingColorAdjustBlue;

        /// <summary>
        /// エッジブレンディング有効を取得・設定する。
        /// [バインド用]
        /// </summary>
        public bool? EdgeBlendingEnabled
        {
            get
            {
                return _edgeBlendingEnabled;
            }
            set
            {
                // Each setter goes through SetProperty of the base class instead of writing the
                // field directly, the same pattern every property in this class follows.
                SetProperty(ref _edgeBlendingEnabled, value);
            }
        }
        /// <summary>
        /// エッジブレンディング左エッジ情報を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingLeftWidth
        {
            get
            {
                return _edgeBlendingLeftWidth;
            }
            set
            {
                // Widths accept any int, including zero or negative values; no validation happens
                // in this class.
                SetProperty(ref _edgeBlendingLeftWidth, value);
            }
        }
        /// <summary>
        /// エッジブレンディング右エッジ情報を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingRightWidth
        {
            get
            {
                return _edgeBlendingRightWidth;
            }
            set
            {
                SetProperty(ref _edgeBlendingRightWidth, value);
            }
        }
        /// <summary>
        /// エッジブレンディング上エッジ情報を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingTopWidth
        {
            get
            {
                return _edgeBlendingTopWidth;
            }
            set
            {
                SetProperty(ref _edgeBlendingTopWidth, value);
            }
        }
        /// <summary>
        /// エッジブレンディング下エッジ情報を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingBottomWidth
        {
            get
            {
                return _edgeBlendingBottomWidth;
            }
            set
            {
                SetProperty(ref _edgeBlendingBottomWidth, value);
            }
        }
        /// <summary>
        /// エッジブレンディング左エッジ開始位置を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingLeftStartPosition
        {
            get
            {
                return _edgeBlendingLeftStartPosition;
            }
            set
            {
                // Start positions are likewise unchecked, and nothing links them to the matching
                // edge width.
                SetProperty(ref _edgeBlendingLeftStartPosition, value);
            }
        }
        /// <summary>
        /// エッジブレンディング右エッジ開始位置を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingRightStartPosition
        {
            get
            {
                return _edgeBlendingRightStartPosition;
            }
            set
            {
                SetProperty(ref _edgeBlendingRightStartPosition, value);
            }
        }
        /// <summary>
        /// エッジブレンディング上エッジ開始位置を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingTopStartPosition
        {
            get
            {
                return _edgeBlendingTopStartPosition;
            }
            set
            {
                SetProperty(ref _edgeBlendingTopStartPosition, value);
            }
        }
        /// <summary>
        /// エッジブレンディング下エッジ開始位置を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingBottomStartPosition
        {
            get
            {
                return _edgeBlendingBottomStartPosition;
            }
            set
            {
                SetProperty(ref _edgeBlendingBottomStartPosition, value);
            }
        }
        /// <summary>
        /// エッジブレンディングマーカー有効を取得・設定する。
        /// [バインド用]
        /// </summary>
        public bool? EdgeBlendingMarkerEnabled
        {
            get
            {
                return _edgeBlendingMarkerEnabled;
            }
            set
            {
                SetProperty(ref _edgeBlendingMarkerEnabled, value);
            }
        }
        /// <summary>
        /// エッジブレンディング色調整有効を取得・設定する。
        /// [バインド用]
        /// </summary>
        public bool? EdgeBlendingColorAdjustEnabled
        {
            get
            {
                return _edgeBlendingColorAdjustEnabled;
            }
            set
            {
                SetProperty(ref _edgeBlendingColorAdjustEnabled, value);
            }
        }
        /// <summary>
        /// エッジブレンディング色調整(赤)を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingColorAdjustRed
        {
            get
            {
                return _edgeBlendingColorAdjustRed;
            }
            set
            {
                SetProperty(ref _edgeBlendingColorAdjustRed, value);
            }
        }
        /// <summary>
        /// エッジブレンディング色調整(緑)を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingColorAdjustGreen
        {
            get
            {
                return this._edgeBlendingColorAdjustGreen;
            }
            set
            {
                SetProperty(ref _edgeBlendingColorAdjustGreen, value);
            }
        }
        /// <summary>
        /// エッジブレンディング色調整(青)を取得・設定する。
        /// [バインド用]
        /// </summary>
        public int? EdgeBlendingColorAdjustBlue
        {
            get
            {
                return _edgeBlendingColorAdjustBlue;
            }
            set
            {
                SetProperty(ref _edgeBlendingColorAdjustBlue, value);
            }
        }

        /// <summary>
        /// ViewModelにモデルの値をコピーする。
        /// [バインド用]
        /// </summary>
        public void Import(ProjectionControllerBlendingTab src)
        {
            // A null src throws before any property is touched, so the instance keeps its previous
            // values.
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            // The copy runs field by field in declaration order. Each assignment passes through
            // its own setter, so each property goes through SetProperty separately rather than as
            // one update for the whole set. A property added to this class must also be added
            // here, or Import and Clear will leave it unchanged.
            this.EdgeBlendingEnabled = src.EdgeBlendingEnabled;
            this.EdgeBlendingLeftWidth = src.EdgeBlendingLeftWidth;
            this.EdgeBlendingRightWidth = src.EdgeBlendingRightWidth;
            this.EdgeBlendingTopWidth = src.EdgeBlendingTopWidth;
            this.EdgeBlendingBottomWidth = src.EdgeBlendingBottomWidth;
            this.EdgeBlendingLeftStartPosition = src.EdgeBlendingLeftStartPosition;
            this.EdgeBlendingRightStartPosition = src.EdgeBlendingRightStartPosition;
            this.EdgeBlendingTopStartPosition = src.EdgeBlendingTopStartPosition;
            this.EdgeBlendingBottomStartPosition = src.EdgeBlendingBottomStartPosition;
            this.EdgeBlendingMarkerEnabled = src.EdgeBlendingMarkerEnabled;
            this.EdgeBlendingColorAdjustEnabled = src.EdgeBlendingColorAdjustEnabled;
            this.EdgeBlendingColorAdjustRed = src.EdgeBlendingColorAdjustRed;
            this.EdgeBlendingColorAdjustGreen = src.EdgeBlendingColorAdjustGreen;
            this.EdgeBlendingColorAdjustBlue = src.EdgeBlendingColorAdjustBlue;
        }

        /// <summary>
        /// ViewModelの値をクリアする。
        /// [バインド用]
        /// </summary>
        public void Clear()
        {
            // A fresh instance holds null in all fourteen fields, so importing it sets every
            // property to null. For example, an EdgeBlendingLeftWidth of 120 reads null
            // afterwards.
            Import(new ProjectionControllerBlendingTab());
        }
    }
}
