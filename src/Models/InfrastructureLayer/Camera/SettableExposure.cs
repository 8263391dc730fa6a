/*
 * Lists the exposure settings a camera accepts and narrows them by repeated halving on Ev. The
 * constructor pairs every valid aperture with every valid shutter speed, sorts the pairs by Ev,
 * and keeps those whose shutter speed lies in the given range. SearchHighEv and SearchLowEv then
 * cut a working copy of that list down around its median entry, and ResetBinarySearchList restores
 * the copy. Cameras other than EdsCamera get empty lists.
 */
using MultiProjectionAutoAlignment.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer.Camera
{
    public class SettableExposure
    {
        #region プロパティ

        public ExposureParameter[] AllSettableExposureList { get; private set; }
        public ExposureParameter[] SettableExposureListForColorMatching { get; private set; }
        public ExposureParameter[] SettableExposureListForBinarySearch { get; private set; }

        #endregion プロパティ

        #region コンストラクタ

        public SettableExposure(ICamera camera, Rational maxShutterSpeed, Rational minShutterSpeed)
        {
            if (camera is EdsCamera edsCamera)
            {
                double[] apertureValueList = edsCamera.FetchValidApertureValueProperties();
                Rational[] shutterSpeedValueList = edsCamera.FetchValidShutterSpeedProperties();

                List<ExposureParameter> exposureList = new List<ExposureParameter>();
                for (int i = 0; i < apertureValueList.Length; ++i)
                {
                    for (int j = 0; j < shutterSpeedValueList.Length; ++j)
                    {
                        // Full cross product: 3 apertures and 4 shutter speeds give 12 entries,
                        // and different pairs may share an Ev.
                        exposureList.Add(new ExposureParameter(apertureValueList[i], shutterSpeedValueList[j]));
                    }
                }

                // OrderBy is a stable sort, so entries with equal Ev keep the aperture-then-speed
                // order of the loops.
                AllSettableExposureList = exposureList.OrderBy(p => p.Ev).ToArray();

                // Both limits are inclusive, and Where keeps the Ev ordering that the median-based
                // search relies on.
                SettableExposureListForColorMatching = AllSettableExposureList.Where(p => { return (minShutterSpeed <= p.ShutterSpeed && p.ShutterSpeed <= maxShutterSpeed); }).ToArray();
            }
            else
            {
                AllSettableExposureList = new ExposureParameter[0];
                SettableExposureListForColorMatching = new ExposureParameter[0];
            }

            // A separate array, so narrowing the search list leaves the color-matching list
            // unchanged; the entries themselves are shared.
            SettableExposureListForBinarySearch = new ExposureParameter[SettableExposureListForColorMatching.Length];
            SettableExposureListForColorMatching.CopyTo(SettableExposureListForBinarySearch, 0);
        }

        #endregion コンストラクタ

        #region メソッド

        public void ResetBinarySearchList()
        {
            SettableExposureListForBinarySearch = new ExposureParameter[SettableExposureListForColorMatching.Length];
            SettableExposureListForColorMatching.CopyTo(SettableExposureListForBinarySearch, 0);
        }

        public ExposureParameter GetMedianParameter()
        {
            if (SettableExposureListForBinarySearch.Length == 0 && SettableExposureListForBinarySearch.Length == 1)
            {
                return SettableExposureListForBinarySearch[0];
            }

            // Picks index Length / 2. Five entries give index 2, the middle one; four entries also
            // give index 2, the upper of the two middles. An empty list makes this index throw
            // IndexOutOfRangeException.
            return SettableExposureListForBinarySearch[SettableExposureListForBinarySearch.Length / 2];
        }

        public bool SearchHighEv()
        {
            int beforeCount = SettableExposureListForBinarySearch.Length;
            var medianParam = GetMedianParameter();
            // Strictly greater, so the median is dropped: Evs 8, 9, 10, 10, 11 have median 10 and
            // leave only 11. The filtered list is stored before the checks, so a false result for
            // an empty list leaves the working list empty until ResetBinarySearchList is called.
            SettableExposureListForBinarySearch = SettableExposureListForBinarySearch.Where(p => p.Ev > medianParam.Ev).ToArray();
            int afterCount = SettableExposureListForBinarySearch.Length;
            if (afterCount == 0)
            {
                return false;
            }
            else if (beforeCount == afterCount)
            {
                return false;
            }

            return true;
        }

        public bool SearchLowEv()
        {
            int beforeCount = SettableExposureListForBinarySearch.Length;
            var medianParam = GetMedianParameter();
            // Mirror of SearchHighEv that keeps Ev strictly below the median's, so 8, 9, 10, 10,
            // 11 leave 8 and 9.
            SettableExposureListForBinarySearch = SettableExposureListForBinarySearch.Where(p => p.Ev < medianParam.Ev).ToArray();
            int afterCount = SettableExposureListForBinarySearch.Length;
            if (afterCount == 0)
            {
                return false;
            }
            else if (beforeCount == afterCount)
            {
                return false;
            }

            return true;
        }

        public void DebugOut(string filePath)
        {
            // A StreamWriter opened on a path overwrites any existing file; it writes one ToString
            // line per entry of the current working list.
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                foreach (var param in SettableExposureListForBinarySearch)
                {
                    writer.WriteLine(param.ToString());
                }
            }
        }

        #endregion メソッド
    }
}
