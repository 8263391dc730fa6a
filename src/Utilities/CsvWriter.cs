/*
 * Writes debug CSV dumps of paired point lists, one row per index with the X and Y of each list
 * and, in two overloads, a per-point byte flag. Every method is marked Conditional("DEBUG"), so
 * calls, argument expressions included, vanish from builds where the caller does not define DEBUG.
 * Each method rejects nulls and returns without touching the file when the list lengths differ.
 * Otherwise it overwrites the file, and it logs then rethrows any write error.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// CSVファイルを出力するUtilityクラス
    /// </summary>
    public static class CsvWriter
    {
        /// <summary>
        /// 座標のリストペアをCSVファイルに保存する
        /// </summary>
        /// <param name="fileName">保存ファイル名</param>
        /// <param name="points1">一つ目の座標リスト</param>
        /// <param name="points2">二つ目の座標リスト</param>
        /// <param name="isUsingPoint">座標のリストが採用されているかを表すリスト</param>
        [Conditional("DEBUG")]
        public static void SaveCsvPoint2FListPair(string fileName, IList<Point2f> points1, IList<Point2f> points2, IList<byte> isUsingPoint)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }
            if (points1 == null) { throw new ArgumentNullException(nameof(points1)); }
            if (points2 == null) { throw new ArgumentNullException(nameof(points2)); }
            if (isUsingPoint == null) { throw new ArgumentNullException(nameof(isUsingPoint)); }

            // Lists of different length are not an error: the method returns silently and no file
            // is created or changed.
            if (points1.Count != points2.Count) { return; }
            if (points1.Count != isUsingPoint.Count) { return; }

            try
            {
                // false means overwrite rather than append; a relative fileName resolves against
                // the process's current directory.
                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    for (int ii = 0; ii < points1.Count; ii++)
                    {
                        // Points (1.5, 2) and (3, 4) with flag 1 give the row 1.5,2,3,4,1 when the
                        // current culture uses a dot as decimal separator.
                        writer.WriteLine("{0},{1},{2},{3},{4}",
                            points1[ii].X,
                            points1[ii].Y,
                            points2[ii].X,
                            points2[ii].Y,
                            isUsingPoint[ii]);
                    }
                }
            }
            catch (Exception e)
            {
                // The message goes to the console, and throw rethrows the same exception with its
                // stack trace kept, so callers still see the failure.
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Same as the Point2f overload but for double-precision points; the five columns and the
        /// length checks are identical.
        /// </summary>
        [Conditional("DEBUG")]
        public static void SaveCsvPoint2DListPair(
            string fileName,
            IList<Point2d> points1,
            IList<Point2d> points2,
            IList<byte> isUsingPoint)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }
            if (points1 == null) { throw new ArgumentNullException(nameof(points1)); }
            if (points2 == null) { throw new ArgumentNullException(nameof(points2)); }
            if (isUsingPoint == null) { throw new ArgumentNullException(nameof(isUsingPoint)); }

            if (points1.Count != points2.Count) { return; }
            if (points1.Count != isUsingPoint.Count) { return; }

            try
            {
                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    for (int ii = 0; ii < points1.Count; ii++)
                    {
                        writer.WriteLine("{0},{1},{2},{3},{4}",
                            points1[ii].X,
                            points1[ii].Y,
                            points2[ii].X,
                            points2[ii].Y,
                            isUsingPoint[ii]);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Two-list variant without the flag column, so each row has four values and only the two
        /// point lists need to match in length.
        /// </summary>
        [Conditional("DEBUG")]
        public static void SaveCsvPoint2DListPair(
            string fileName,
            IList<Point2d> points1,
            IList<Point2d> points2)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }
            if (points1 == null) { throw new ArgumentNullException(nameof(points1)); }
            if (points2 == null) { throw new ArgumentNullException(nameof(points2)); }

            if (points1.Count != points2.Count) { return; }

            try
            {
                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    for (int ii = 0; ii < points1.Count; ii++)
                    {
                        writer.WriteLine("{0},{1},{2},{3}",
                            points1[ii].X,
                            points1[ii].Y,
                            points2[ii].X,
                            points2[ii].Y);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
    }
}
