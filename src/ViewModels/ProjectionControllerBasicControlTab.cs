/*
 * Holds the nullable power, blank, test-pattern and input-source values of a projector's basic
 * control tab, each set through SetProperty of the base class. Import copies these values from
 * another instance of this class and rewrites two input-source values on the way. Clear resets all
 * four properties to null by importing from a fresh instance.
 */
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.MVVMUtilities;
using System;

namespace MultiProjectionAutoAlignment.ViewModels
{
    public class ProjectionControllerBasicControlTab :
        BindableBase
    {
        /// <summary>
        /// フィールド変数定義
        /// </summary>
        private PowerStatus? _power;
        private bool? _blank;
        private TestPatternMode? _testPattern;
        private InputSourceMode? _inputSource;

        /// <summary>
        /// 電源を取得・設定する。
        /// [バインド用]
        /// </summary>
        public PowerStatus? Power
        {
            get
            {
                return _power;
            }
            set
            {
                SetProperty(ref _power, value);
            }
        }
        /// <summary>
        /// ブランクを取得・設定する。
        /// [バインド用]
        /// </summary>
        public bool? Blank
        {
            get
            {
                return _blank;
            }
            set
            {
                SetProperty(ref _blank, value);
            }
        }
        /// <summary>
        /// テストパターンを取得・設定する。
        /// [バインド用]
        /// </summary>
        public TestPatternMode? TestPattern
        {
            get
            {
                return _testPattern;
            }
            set
            {
                SetProperty(ref _testPattern, value);
            }
        }
        /// <summary>
        /// 入力ソースを取得・設定する。
        /// [バインド用]
        /// </summary>
        public InputSourceMode? InputSource
        {
            get
            {
                return _inputSource;
            }
            set
            {
                SetProperty(ref _inputSource, value);
            }
        }

        /// <summary>
        /// ViewModelにモデルの値をコピーする。
        /// [バインド用]
        /// </summary>
        public void Import(ProjectionControllerBasicControlTab src)
        {
            // src is another instance of this same class. A null src throws before any property
            // changes, so a failed call leaves the current values as they were.
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            Power = src.Power;
            Blank = src.Blank;
            TestPattern = src.TestPattern;

            // Two input-source values are mapped to other members while copying: InputFromDP1
            // becomes InputFromDisplayPort, and InputFromHdmi1 becomes InputFromHdmi. After Import
            // this instance never holds either of those two values. Any other value, null
            // included, is copied unchanged.
            switch (src.InputSource)
            {
                case InputSourceMode.InputFromDP1:
                    InputSource = InputSourceMode.InputFromDisplayPort;
                    break;
                case InputSourceMode.InputFromHdmi1:
                    InputSource = InputSourceMode.InputFromHdmi;
                    break;
                default:
                    InputSource = src.InputSource;
                    break;
            }
        }

        /// <summary>
        /// ViewModelの値をクリアする。
        /// [バインド用]
        /// </summary>
        public void Clear()
        {
            // A new instance has every field null, so this sets all four properties to null. Its
            // null InputSource falls through to the default branch of the switch.
            Import(new ProjectionControllerBasicControlTab());
        }
    }
}
