/*
 * Holds thirteen nullable correction values for a tweak parameter window: one brightness value
 * plus a red, green and blue channel for each of the white, red, green and blue corrections. Each
 * value has its own bindable maximum and minimum, and the constructor fills all of these bounds
 * while the values stay null until the view sets them. ChangeOutOfRangeToValid reads every value
 * and bound with .Value, so it needs all of them non-null. IsValidTweakParam checks this for the
 * values. The clamped results are written back through the property setters, so bound views see
 * them.
 */
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Languages;

namespace MultiProjectionAutoAlignment.ViewModels
{
    /// <summary>
    /// TweakParamSetterウィンドウクラスのビューモデルです。
    /// </summary>
    public class TweakParamSetter : BindableBase
    {
        /// <summary>
        /// 明るさの値
        /// </summary>
        private double? _tweakParamBrightness;

        /// <summary>
        /// 白補正レッドの値
        /// </summary>
        private double? _tweakParamWhiteRed;

        /// <summary>
        /// 白補正グリーンの値
        /// </summary>
        private double? _tweakParamWhiteGreen;

        /// <summary>
        /// 白補正青の値
        /// </summary>
        private double? _tweakParamWhiteBlue;

        /// <summary>
        /// 赤補正＆肌赤みのレッドの値
        /// </summary>
        private double? _tweakParamRedRed;

        /// <summary>
        /// 赤補正＆肌赤みのグリーンの値
        /// </summary>
        private double? _tweakParamRedGreen;

        /// <summary>
        /// 赤補正＆肌赤みの青の値
        /// </summary>
        private double? _tweakParamRedBlue;

        /// <summary>
        /// 緑補正＆肌緑み レッドの値
        /// </summary>
        private double? _tweakParamGreenRed;

        /// <summary>
        /// 緑補正＆肌緑み グリーンの値
        /// </summary>
        private double? _tweakParamGreenGreen;

        /// <summary>
        /// 緑補正＆肌緑み 青の値
        /// </summary>
        private double? _tweakParamGreenBlue;

        /// <summary>
        /// 青補正＆肌青み レッドの値
        /// </summary>
        private double? _tweakParamBlueRed;

        /// <summary>
        /// 青補正＆肌青み グリーンの値
        /// </summary>
        private double? _tweakParamBlueGreen;

        /// <summary>
        /// 青補正＆肌青み 青の値
        /// </summary>
        private double? _tweakParamBlueBlue;

        /// <summary>
        /// 明るさの最大値
        /// </summary>
        private double? _tweakParamBrightnessMax;

        /// <summary>
        /// 白補正レッドの最大値
        /// </summary>
        private double? _tweakParamWhiteRedMax;

        /// <summary>
        /// 白補正グリーンの最大値
        /// </summary>
        private double? _tweakParamWhiteGreenMax;

        /// <summary>
        /// 白補正青の最大値
        /// </summary>
        private double? _tweakParamWhiteBlueMax;

        /// <summary>
        /// 赤補正＆肌赤みのレッドの最大値
        /// </summary>
        private double? _tweakParamRedRedMax;

        /// <summary>
        /// 赤補正＆肌赤みのグリーンの最大値
        /// </summary>
        private double? _tweakParamRedGreenMax;

        /// <summary>
        /// 赤補正＆肌赤みの青の最大値
        /// </summary>
        private double? _tweakParamRedBlueMax;

        /// <summary>
        /// 緑補正＆肌緑み レッドの最大値
        /// </summary>
        private double? _tweakParamGreenRedMax;

        /// <summary>
        /// 緑補正＆肌緑み グリーンの最大値
        /// </summary>
        private double? _tweakParamGreenGreenMax;

        /// <summary>
        /// 緑補正＆肌緑み 青の最大値
        /// </summary>
        private double? _tweakParamGreenBlueMax;

        /// <summary>
        /// 青補正＆肌青み レッドの最大値
        /// </summary>
        private double? _tweakParamBlueRedMax;

        /// <summary>
        /// 青補正＆肌青み グリーンの最大値
        /// </summary>
        private double? _tweakParamBlueGreenMax;

        /// <summary>
        /// 青補正＆肌青み 青の最大値
        /// </summary>
        private double? _tweakParamBlueBlueMax;

        /// <summary>
        /// 明るさの最小値
        /// </summary>
        private double? _tweakParamBrightnessMin;

        /// <summary>
        /// 白補正レッドの最小値
        /// </summary>
        private double? _tweakParamWhiteRedMin;

        /// <summary>
        /// 白補正グリーンの最小値
        /// </summary>
        private double? _tweakParamWhiteGreenMin;

        /// <summary>
        /// 白補正青の最小値
        /// </summary>
        private double? _tweakParamWhiteBlueMin;

        /// <summary>
        /// 赤補正＆肌赤みのレッドの最小値
        /// </summary>
        private double? _tweakParamRedRedMin;

        /// <summary>
        /// 赤補正＆肌赤みのグリーンの最小値
        /// </summary>
        private double? _tweakParamRedGreenMin;

        /// <summary>
        /// 赤補正＆肌赤みの青の最小値
        /// </summary>
        private double? _tweakParamRedBlueMin;

        /// <summary>
        /// 緑補正＆肌緑み レッドの最小値
        /// </summary>
        private double? _tweakParamGreenRedMin;

        /// <summary>
        /// 緑補正＆肌緑み グリーンの最小値
        /// </summary>
        private double? _tweakParamGreenGreenMin;

        /// <summary>
        /// 緑補正＆肌緑み 青の最小値
        /// </summary>
        private double? _tweakParamGreenBlueMin;

        /// <summary>
        /// 青補正＆肌青み レッドの最小値
        /// </summary>
        private double? _tweakParamBlueRedMin;

        /// <summary>
        /// 青補正＆肌青み グリーンの最小値
        /// </summary>
        private double? _tweakParamBlueGreenMin;

        /// <summary>
        /// 青補正＆肌青み 青の最小値
        /// </summary>
        private double? _tweakParamBlueBlueMin;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TweakParamSetter()
        {
            // Sets all 26 range bounds through their setters and leaves the 13 values null, so
            // IsValidTweakParam is false until every value has been entered.
            SetAllTweakParamRange();
        }

        /// <summary>
        /// 明るさの値
        /// </summary>
        public double? TweakParamBrightness
        {
            get => _tweakParamBrightness;
            // Null means nothing has been entered yet. After construction the range is 30 to 100,
            // so ChangeOutOfRangeToValid turns 20 into 30 and 150 into 100.
            set => SetProperty(ref _tweakParamBrightness, value);
        }

        /// <summary>
        /// 白補正レッドの値
        /// </summary>
        public double? TweakParamWhiteRed
        {
            get => _tweakParamWhiteRed;
            // Range 30 to 100 after construction, the same as brightness and the other two white
            // channels.
            set => SetProperty(ref _tweakParamWhiteRed, value);
        }

        /// <summary>
        /// 白補正グリーンの値
        /// </summary>
        public double? TweakParamWhiteGreen
        {
            get => _tweakParamWhiteGreen;
            // Range 30 to 100; a value of exactly 100 stays 100, because a value equal to a bound
            // is not changed.
            set => SetProperty(ref _tweakParamWhiteGreen, value);
        }

        /// <summary>
        /// 白補正青の値
        /// </summary>
        public double? TweakParamWhiteBlue
        {
            get => _tweakParamWhiteBlue;
            // Range 30 to 100; a null here alone is enough to make IsValidTweakParam return false.
            set => SetProperty(ref _tweakParamWhiteBlue, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みのレッドの値
        /// </summary>
        public double? TweakParamRedRed
        {
            get => _tweakParamRedRed;
            // Range 0 to 100, like green-green and blue-blue: the channel matching its own
            // correction gets the full upper bound.
            set => SetProperty(ref _tweakParamRedRed, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みのグリーンの値
        /// </summary>
        public double? TweakParamRedGreen
        {
            get => _tweakParamRedGreen;
            // Cross channel, range 0 to 20; ChangeOutOfRangeToValid turns 35 into 20 and -5 into
            // 0.
            set => SetProperty(ref _tweakParamRedGreen, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みの青の値
        /// </summary>
        public double? TweakParamRedBlue
        {
            get => _tweakParamRedBlue;
            // Cross channel, range 0 to 20 after construction.
            set => SetProperty(ref _tweakParamRedBlue, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み レッドの値
        /// </summary>
        public double? TweakParamGreenRed
        {
            get => _tweakParamGreenRed;
            // Cross channel, range 0 to 20 after construction.
            set => SetProperty(ref _tweakParamGreenRed, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み グリーンの値
        /// </summary>
        public double? TweakParamGreenGreen
        {
            get => _tweakParamGreenGreen;
            // Matching channel, range 0 to 100 after construction.
            set => SetProperty(ref _tweakParamGreenGreen, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み 青の値
        /// </summary>
        public double? TweakParamGreenBlue
        {
            get => _tweakParamGreenBlue;
            // Cross channel, range 0 to 20 after construction.
            set => SetProperty(ref _tweakParamGreenBlue, value);
        }

        /// <summary>
        /// 青補正＆肌青み レッドの値
        /// </summary>
        public double? TweakParamBlueRed
        {
            get => _tweakParamBlueRed;
            // Cross channel, range 0 to 20 after construction.
            set => SetProperty(ref _tweakParamBlueRed, value);
        }

        /// <summary>
        /// 青補正＆肌青み グリーンの値
        /// </summary>
        public double? TweakParamBlueGreen
        {
            get => _tweakParamBlueGreen;
            // Cross channel, range 0 to 20 after construction.
            set => SetProperty(ref _tweakParamBlueGreen, value);
        }

        /// <summary>
        /// 青補正＆肌青み 青の値
        /// </summary>
        public double? TweakParamBlueBlue
        {
            get => _tweakParamBlueBlue;
            // Matching channel, range 0 to 100; it is the last value checked by IsValidTweakParam
            // and the last one clamped.
            set => SetProperty(ref _tweakParamBlueBlue, value);
        }

        /// <summary>
        /// 明るさの最大値
        /// </summary>
        public double? TweakParamBrightnessMax
        {
            get => _tweakParamBrightnessMax;
            // The bounds are public and bindable, so a view can change them.
            // ChangeOutOfRangeToValid uses whatever is stored when it runs, and a null bound there
            // throws on .Value.
            set => SetProperty(ref _tweakParamBrightnessMax, value);
        }

        /// <summary>
        /// 白補正レッドの最大値
        /// </summary>
        public double? TweakParamWhiteRedMax
        {
            get => _tweakParamWhiteRedMax;
            // Set to 100 by the constructor, as are the other two white maxima.
            set => SetProperty(ref _tweakParamWhiteRedMax, value);
        }

        /// <summary>
        /// 白補正グリーンの最大値
        /// </summary>
        public double? TweakParamWhiteGreenMax
        {
            get => _tweakParamWhiteGreenMax;
            set => SetProperty(ref _tweakParamWhiteGreenMax, value);
        }

        /// <summary>
        /// 白補正青の最大値
        /// </summary>
        public double? TweakParamWhiteBlueMax
        {
            get => _tweakParamWhiteBlueMax;
            set => SetProperty(ref _tweakParamWhiteBlueMax, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みのレッドの最大値
        /// </summary>
        public double? TweakParamRedRedMax
        {
            get => _tweakParamRedRedMax;
            set => SetProperty(ref _tweakParamRedRedMax, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みのグリーンの最大値
        /// </summary>
        public double? TweakParamRedGreenMax
        {
            get => _tweakParamRedGreenMax;
            // Set to 20 by the constructor, the same as the other five cross-channel maxima.
            set => SetProperty(ref _tweakParamRedGreenMax, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みの青の最大値
        /// </summary>
        public double? TweakParamRedBlueMax
        {
            get => _tweakParamRedBlueMax;
            // Set to 20 by the constructor.
            set => SetProperty(ref _tweakParamRedBlueMax, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み レッドの最大値
        /// </summary>
        public double? TweakParamGreenRedMax
        {
            get => _tweakParamGreenRedMax;
            set => SetProperty(ref _tweakParamGreenRedMax, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み グリーンの最大値
        /// </summary>
        public double? TweakParamGreenGreenMax
        {
            get => _tweakParamGreenGreenMax;
            // Set to 100 by the constructor, as a matching channel.
            set => SetProperty(ref _tweakParamGreenGreenMax, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み 青の最大値
        /// </summary>
        public double? TweakParamGreenBlueMax
        {
            get => _tweakParamGreenBlueMax;
            set => SetProperty(ref _tweakParamGreenBlueMax, value);
        }

        /// <summary>
        /// 青補正＆肌青み レッドの最大値
        /// </summary>
        public double? TweakParamBlueRedMax
        {
            get => _tweakParamBlueRedMax;
            set => SetProperty(ref _tweakParamBlueRedMax, value);
        }

        /// <summary>
        /// 青補正＆肌青み グリーンの最大値
        /// </summary>
        public double? TweakParamBlueGreenMax
        {
            get => _tweakParamBlueGreenMax;
            set => SetProperty(ref _tweakParamBlueGreenMax, value);
        }

        /// <summary>
        /// 青補正＆肌青み 青の最大値
        /// </summary>
        public double? TweakParamBlueBlueMax
        {
            get => _tweakParamBlueBlueMax;
            // Set to 100 by the constructor, as a matching channel.
            set => SetProperty(ref _tweakParamBlueBlueMax, value);
        }

        /// <summary>
        /// 明るさの最小値
        /// </summary>
        public double? TweakParamBrightnessMin
        {
            get => _tweakParamBrightnessMin;
            // The lower bounds are bindable like the maxima; the constructor sets 30 for
            // brightness and white, and 0 for all the rest.
            set => SetProperty(ref _tweakParamBrightnessMin, value);
        }

        /// <summary>
        /// 白補正レッドの最小値
        /// </summary>
        public double? TweakParamWhiteRedMin
        {
            get => _tweakParamWhiteRedMin;
            // Set to 30 by the constructor, so white red is never clamped below 30.
            set => SetProperty(ref _tweakParamWhiteRedMin, value);
        }

        /// <summary>
        /// 白補正グリーンの最小値
        /// </summary>
        public double? TweakParamWhiteGreenMin
        {
            get => _tweakParamWhiteGreenMin;
            set => SetProperty(ref _tweakParamWhiteGreenMin, value);
        }

        /// <summary>
        /// 白補正青の最小値
        /// </summary>
        public double? TweakParamWhiteBlueMin
        {
            get => _tweakParamWhiteBlueMin;
            set => SetProperty(ref _tweakParamWhiteBlueMin, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みのレッドの最小値
        /// </summary>
        public double? TweakParamRedRedMin
        {
            get => _tweakParamRedRedMin;
            set => SetProperty(ref _tweakParamRedRedMin, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みのグリーンの最小値
        /// </summary>
        public double? TweakParamRedGreenMin
        {
            get => _tweakParamRedGreenMin;
            // Set to 0 by the constructor, like every other correction-channel minimum.
            set => SetProperty(ref _tweakParamRedGreenMin, value);
        }

        /// <summary>
        /// 赤補正＆肌赤みの青の最小値
        /// </summary>
        public double? TweakParamRedBlueMin
        {
            get => _tweakParamRedBlueMin;
            set => SetProperty(ref _tweakParamRedBlueMin, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み レッドの最小値
        /// </summary>
        public double? TweakParamGreenRedMin
        {
            get => _tweakParamGreenRedMin;
            set => SetProperty(ref _tweakParamGreenRedMin, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み グリーンの最小値
        /// </summary>
        public double? TweakParamGreenGreenMin
        {
            get => _tweakParamGreenGreenMin;
            set => SetProperty(ref _tweakParamGreenGreenMin, value);
        }

        /// <summary>
        /// 緑補正＆肌緑み 青の最小値
        /// </summary>
        public double? TweakParamGreenBlueMin
        {
            get => _tweakParamGreenBlueMin;
            set => SetProperty(ref _tweakParamGreenBlueMin, value);
        }

        /// <summary>
        /// 青補正＆肌青み レッドの最小値
        /// </summary>
        public double? TweakParamBlueRedMin
        {
            get => _tweakParamBlueRedMin;
            set => SetProperty(ref _tweakParamBlueRedMin, value);
        }

        /// <summary>
        /// 青補正＆肌青み グリーンの最小値
        /// </summary>
        public double? TweakParamBlueGreenMin
        {
            get => _tweakParamBlueGreenMin;
            set => SetProperty(ref _tweakParamBlueGreenMin, value);
        }

        /// <summary>
        /// 青補正＆肌青み 青の最小値
        /// </summary>
        public double? TweakParamBlueBlueMin
        {
            get => _tweakParamBlueBlueMin;
            set => SetProperty(ref _tweakParamBlueBlueMin, value);
        }

        /// <summary>
        /// 各変数の最大値と最小値をセットします。
        /// </summary>
        private void SetAllTweakParamRange()
        {
            // Upper bounds are 100 for brightness, the three white channels and the three matching
            // channels (red-red, green-green, blue-blue), and 20 for the six cross channels.
            TweakParamBrightnessMax = 100;
            TweakParamWhiteRedMax = 100;
            TweakParamWhiteGreenMax = 100;
            TweakParamWhiteBlueMax = 100;
            TweakParamRedRedMax = 100;
            TweakParamRedGreenMax = 20;
            TweakParamRedBlueMax = 20;
            TweakParamGreenRedMax = 20;
            TweakParamGreenGreenMax = 100;
            TweakParamGreenBlueMax = 20;
            TweakParamBlueRedMax = 20;
            TweakParamBlueGreenMax = 20;
            TweakParamBlueBlueMax = 100;

            // Lower bounds are 30 for brightness and the three white channels, and 0 for all nine
            // red, green and blue correction channels.
            TweakParamBrightnessMin = 30;
            TweakParamWhiteRedMin = 30;
            TweakParamWhiteGreenMin = 30;
            TweakParamWhiteBlueMin = 30;
            TweakParamRedRedMin = 0;
            TweakParamRedGreenMin = 0;
            TweakParamRedBlueMin = 0;
            TweakParamGreenRedMin = 0;
            TweakParamGreenGreenMin = 0;
            TweakParamGreenBlueMin = 0;
            TweakParamBlueRedMin = 0;
            TweakParamBlueGreenMin = 0;
            TweakParamBlueBlueMin = 0;
        }

        /// <summary>
        /// 各変数が正し値が格納されているか調べ、正しい場合のみtrueを返します。
        /// </summary>
        /// <returns>正しい場合はtrueを返します。</returns>
        public bool IsValidTweakParam()
        {
            // Checks presence only, not range, so an out-of-range value still passes and is left
            // to ChangeOutOfRangeToValid. It returns false at the first null, checking in
            // declaration order.
            if (!TweakParamBrightness.HasValue) { return false; }
            if (!TweakParamWhiteRed.HasValue) { return false; }
            if (!TweakParamWhiteGreen.HasValue) { return false; }
            if (!TweakParamWhiteBlue.HasValue) { return false; }
            if (!TweakParamRedRed.HasValue) { return false; }
            if (!TweakParamRedGreen.HasValue) { return false; }
            if (!TweakParamRedBlue.HasValue) { return false; }
            if (!TweakParamGreenRed.HasValue) { return false; }
            if (!TweakParamGreenGreen.HasValue) { return false; }
            if (!TweakParamGreenBlue.HasValue) { return false; }
            if (!TweakParamBlueRed.HasValue) { return false; }
            if (!TweakParamBlueGreen.HasValue) { return false; }
            if (!TweakParamBlueBlue.HasValue) { return false; }

            // Reached only when all 13 values hold numbers, which is what ChangeOutOfRangeToValid
            // needs.
            return true;
        }
        /// <summary>
        /// 最小値以下だったら最小値、最大値以上だったら最大値にする関数です。
        /// </summary>
        public void ChangeOutOfRangeToValid()
        {
            // IsValidTweakParam must be true and no bound may be null, since .Value on a null
            // throws InvalidOperationException. The argument order here is value, maximum, then
            // minimum.
            TweakParamBrightness = ChangeOutOfRangeToValid(TweakParamBrightness.Value, TweakParamBrightnessMax.Value, TweakParamBrightnessMin.Value);
            TweakParamWhiteRed = ChangeOutOfRangeToValid(TweakParamWhiteRed.Value, TweakParamWhiteRedMax.Value, TweakParamWhiteRedMin.Value);
            TweakParamWhiteGreen = ChangeOutOfRangeToValid(TweakParamWhiteGreen.Value, TweakParamWhiteGreenMax.Value, TweakParamWhiteGreenMin.Value);
            TweakParamWhiteBlue = ChangeOutOfRangeToValid(TweakParamWhiteBlue.Value, TweakParamWhiteBlueMax.Value, TweakParamWhiteBlueMin.Value);
            // Values are clamped one at a time in declaration order; if a null value throws
            // partway through, the values before it have already been clamped and written back.
            TweakParamRedRed = ChangeOutOfRangeToValid(TweakParamRedRed.Value, TweakParamRedRedMax.Value, TweakParamRedRedMin.Value);
            TweakParamRedGreen = ChangeOutOfRangeToValid(TweakParamRedGreen.Value, TweakParamRedGreenMax.Value, TweakParamRedGreenMin.Value);
            TweakParamRedBlue = ChangeOutOfRangeToValid(TweakParamRedBlue.Value, TweakParamRedBlueMax.Value, TweakParamRedBlueMin.Value);
            TweakParamGreenRed = ChangeOutOfRangeToValid(TweakParamGreenRed.Value, TweakParamGreenRedMax.Value, TweakParamGreenRedMin.Value);
            TweakParamGreenGreen = ChangeOutOfRangeToValid(TweakParamGreenGreen.Value, TweakParamGreenGreenMax.Value, TweakParamGreenGreenMin.Value);
            TweakParamGreenBlue = ChangeOutOfRangeToValid(TweakParamGreenBlue.Value, TweakParamGreenBlueMax.Value, TweakParamGreenBlueMin.Value);
            TweakParamBlueRed = ChangeOutOfRangeToValid(TweakParamBlueRed.Value, TweakParamBlueRedMax.Value, TweakParamBlueRedMin.Value);
            TweakParamBlueGreen = ChangeOutOfRangeToValid(TweakParamBlueGreen.Value, TweakParamBlueGreenMax.Value, TweakParamBlueGreenMin.Value);
            TweakParamBlueBlue = ChangeOutOfRangeToValid(TweakParamBlueBlue.Value, TweakParamBlueBlueMax.Value, TweakParamBlueBlueMin.Value);
        }
        /// <summary>
        /// 指定された値が、最小値以下だったら最小値、最大値以上だったら最大値にする関数です。
        /// </summary>
        /// <param name="param">指定した値です。</param>
        /// <param name="max">判定に使用する最大値です。</param>
        /// <param name="min">判定に使用する最小値です。</param>
        /// <returns>最小値以下だったら最小値、最大値以上だったら最大値にして返します。</returns>
        public double ChangeOutOfRangeToValid(double param, double max, double min)
        {
            // The maximum is applied before the minimum, so when a minimum exceeds its maximum the
            // minimum wins: max 20, min 30 and param 25 gives 20 after this check, then 30. In the
            // usual case, max 100 and min 30 turn 120 into 100, 10 into 30, and leave 50 as 50.
            if (param > max)
            {
                param = max;
            }
            // A value equal to a bound fails both strict comparisons and is returned as it is; NaN
            // also fails both comparisons and comes back as NaN.
            if (param < min)
            {
                param = min;
            }

            return param;
        }
    }
}
