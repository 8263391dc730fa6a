/*
 * Tests saving keystone and edge blend values from projectors to an XML file, and writing them
 * back. GetAdjustmentValueFromProjectorAsync reads the projectors and writes the file at _path.
 * FromXml loads that file into a new ProjectorAdjustmentFile. SetAdjustmentValueToProjectorAsync
 * then writes each saved entry to its projector and returns an address and success pair for each
 * one. Projectors with no entry in the file are left alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using MultiProjectionAutoAlignment.Configuration;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Tests.Support;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    public class ProjectorAdjustmentFileTests
    {
        /// <summary>
        /// One fixed path in the temp folder, shared by both tests. Each test writes the file
        /// before reading it.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "projector-adjustment-file-test.xml");

        public ProjectorAdjustmentFileTests()
        {
            TestLanguageResource.Install();
        }

        /// <summary>
        /// Looks up the projector by its address through the shared DetectProjector instance.
        /// </summary>
        private static Projector Find(StandInProjector standIn)
        {
            return DetectProjector.Instance.SearchProjectorByIPAddress(standIn.Address);
        }

        /// <summary>
        /// Sets the keystone text, then for each of the four sides sets the width to blend and the
        /// start to blend + 1. A blend of 100 gives widths of 100 and starts of 101.
        /// </summary>
        private static void SetValues(StandInProjector standIn, string keystone, int blend)
        {
            standIn.Values["4CNR"] = keystone;
            foreach (string side in new[] { "L", "R", "U", "D" })
            {
                standIn.Values["EB_" + side + "_WD"] = blend.ToString();
                standIn.Values["EB_" + side + "_STRT"] = (blend + 1).ToString();
            }
        }

        [Fact]
        public void SavedValuesAreLoadedBackIntoTheProjectorsOfTheFileOnly()
        {
            using (var a = StandInProjector.Start(IPAddress.Parse("127.0.8.2")))
            using (var b = StandInProjector.Start(IPAddress.Parse("127.0.8.3")))
            using (var other = StandInProjector.Start(IPAddress.Parse("127.0.8.4")))
            {
                SetValues(a, "10,-20,30,-40,50,-60,70,-80", 100);
                SetValues(b, "1,2,3,4,5,6,7,8", 200);
                // Only a and b are saved; other is left out of the file.
                Projector[] saved = { Find(a), Find(b) };
                // Result blocks until the save finishes. True means the file was written.
                Assert.True(new ProjectorAdjustmentFile().GetAdjustmentValueFromProjectorAsync(saved, _path, null, CancellationToken.None).Result);

                var file = new ProjectorAdjustmentFile();
                file.FromXml(_path);
                var value = file.AdjustmentValueList.Single(v => v.SerialNumber == "SA008002");
                // Negative values survive the XML round trip, and the last keystone value lands in
                // BottomLeftY.
                Assert.Equal(new[] { 10, -20, -80 }, new[] { value.KeyStone.TopLeftX, value.KeyStone.TopLeftY, value.KeyStone.BottomLeftY });
                Assert.Equal(new[] { 100, 100, 100, 100, 101, 101, 101, 101 }, new[] { value.EdgeblendingTopWidth, value.EdgeblendingBottomWidth,
                    value.EdgeblendingLeftWidth, value.EdgeblendingRightWidth, value.EdgeblendingTopStart, value.EdgeblendingBottomStart,
                    value.EdgeblendingLeftStart, value.EdgeblendingRightStart });

                // Zeroing a and b makes the restored values visible. Other gets 9s so that any
                // write to it would show.
                SetValues(a, "0,0,0,0,0,0,0,0", 0);
                SetValues(b, "0,0,0,0,0,0,0,0", 0);
                SetValues(other, "9,9,9,9,9,9,9,9", 9);
                // All three projectors are passed in, but only those with a saved entry are
                // written.
                var results = file.SetAdjustmentValueToProjectorAsync(saved.Concat(new[] { Find(other) }).ToArray(), null, CancellationToken.None).Result;

                // Sorted so the assertion does not depend on result order. Other gets no result
                // because the file has no entry for it.
                Assert.Equal(new[] { "127.0.8.2:True", "127.0.8.3:True" }, results.Select(r => r.Item1 + ":" + r.Item2).OrderBy(s => s));
                Assert.Equal("10,-20,30,-40,50,-60,70,-80", a.Values["4CNR"]);
                Assert.Equal("1,2,3,4,5,6,7,8", b.Values["4CNR"]);
                // b's widths of 200 and starts of 201 come back on every side, checked here
                // through the left width and the bottom start.
                Assert.Equal(new[] { "200", "201" }, new[] { b.Values["EB_L_WD"], b.Values["EB_D_STRT"] });
                // Other still holds its 9s, so nothing was written to it.
                Assert.Equal(new[] { "9,9,9,9,9,9,9,9", "9" }, new[] { other.Values["4CNR"], other.Values["EB_L_WD"] });
            }
        }

        [Fact]
        public void ProjectorThatDoesNotAnswerIsReportedFalse()
        {
            using (var a = StandInProjector.Start(IPAddress.Parse("127.0.8.5")))
            {
                Projector[] projectors;
                // gone is disposed after the save, so its values are in the file but nothing
                // answers when they are written back.
                using (var gone = StandInProjector.Start(IPAddress.Parse("127.0.8.6")))
                {
                    projectors = new[] { Find(a), Find(gone) };
                    Assert.True(new ProjectorAdjustmentFile().GetAdjustmentValueFromProjectorAsync(projectors, _path, null, CancellationToken.None).Result);
                }
                var file = new ProjectorAdjustmentFile();
                file.FromXml(_path);
                var results = file.SetAdjustmentValueToProjectorAsync(projectors, null, CancellationToken.None).Result;

                // The projector that answers reports True, and the silent one reports False
                // instead of failing the whole call.
                Assert.Equal(new[] { "127.0.8.5:True", "127.0.8.6:False" }, results.Select(r => r.Item1 + ":" + r.Item2).OrderBy(s => s));
            }
        }
    }
}
