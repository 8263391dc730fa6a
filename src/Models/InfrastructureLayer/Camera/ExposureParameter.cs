/*
 * Turns an aperture f-number and a shutter time into exposure values on a base-2 scale: Av, Tv and
 * their sum Ev. Each is rounded to one decimal so settings can be compared and sorted by
 * brightness.
 */
using System;
using MultiProjectionAutoAlignment.Utilities;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class ExposureParameter
    {
        #region プロパティ

        public double Av { get; private set; }
        public double Tv { get; private set; }
        public double Ev { get; private set; }

        public double ApertureValue { get; private set; }
        public Rational ShutterSpeed { get; private set; }

        #endregion プロパティ

        #region コンストラクタ

        public ExposureParameter(double apertureValue, Rational shutterSpeed)
        {
            ApertureValue = apertureValue;
            ShutterSpeed = shutterSpeed;

            // Av = 2·log2(N). For example, f/4 gives 4.0, and f/2.8 gives 2.97, which rounds to
            // 3.0. N must be positive, or the logarithm yields infinity or NaN.
            Av = Math.Round(2 * Math.Log(ApertureValue, 2), 1);
            // Tv = −log2(seconds). For example, 1/125 s gives log2(0.008) ≈ −6.97, which rounds to
            // −7.0, so Tv is 7.0.
            Tv = (-1) * Math.Round(Math.Log((double)ShutterSpeed.Numerator / (double)ShutterSpeed.Denominator, 2), 1);
            // Rounded again because a sum of two rounded doubles can carry binary residue. For
            // example, f/4 at 1/125 gives Ev 11.0.
            Ev = Math.Round(Av + Tv, 1);
        }

        #endregion コンストラクタ

        #region メソッド

        public override string ToString()
        {
            return string.Format("F_Value(Av) : {0}({1}),  ShutterSpeed(Tv) : {2}({3}),  Ev : {4}",
            ApertureValue, Av, ShutterSpeed.ToString(), Tv, Ev);
        }

        #endregion メソッド
    }
}
