/*
 * Unit tests for shared building blocks: the file logger, DelegateCommand and ScopedIsActive,
 * ProgressReport sub-ranges, the XML and JSON serializers, file copy and rewrite helpers, a
 * tolerant double comparer and Rational arithmetic. Tests that create temporary files or folders
 * delete them in finally blocks. The logger test reads the shared log file for the current day.
 * The two private helpers, SyncProgress and RecordingContext, record progress values and posted
 * callbacks synchronously, so each assertion can run as soon as the call returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer.WebApi;
using MultiProjectionAutoAlignment.MVVMUtilities;
using MultiProjectionAutoAlignment.Utilities;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    /// <summary>
    /// The foundation parts that every job rests on: logger, commands, progress, serializers.
    /// </summary>
    public class FoundationTests
    {
        [Fact]
        public void FileLoggerWritesLevelMessageAndCallerToTodaysLog()
        {
            // A fresh GUID makes the message unique, so Single matches only the line from this
            // run, even when the day's log already holds other entries.
            var message = "found-" + Guid.NewGuid().ToString("N");
            LoggerFactory.GetLoggerInstance().LogWarning(message);

            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // One log file per local day, named by the date in yyyyMMdd form with invariant
            // digits, under a fixed folder in local application data.
            var file = Path.Combine(appData, "ExampleVendor", "Multi-projection Support Software", "Logs",
                DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log");
            var line = File.ReadAllLines(file).Single(l => l.Contains(message));
            // The line must hold the level tag, the message and then the calling method's name
            // followed by "(", so the logger has to add the caller's name by itself.
            Assert.Contains("[Warn] " + message + " " + nameof(FileLoggerWritesLevelMessageAndCallerToTodaysLog) + "(", line);
        }

        [Fact]
        public void DelegateCommandOfTPassesParameterAndRaisesOnCapturedContext()
        {
            // The context is restored in finally so later code on this thread does not inherit
            // RecordingContext. The command is built while RecordingContext is current so that it
            // captures that context.
            var original = SynchronizationContext.Current;
            var context = new RecordingContext();
            SynchronizationContext.SetSynchronizationContext(context);
            bool? executed = null;
            DelegateCommand<bool?> command;
            // The predicate accepts only true, so both false and null are refused.
            try { command = new DelegateCommand<bool?>(v => executed = v, v => v == true); }
            finally { SynchronizationContext.SetSynchronizationContext(original); }

            // ICommand takes object parameters, so these calls also check that the command casts
            // them to bool?.
            ICommand asCommand = command;
            Assert.True(asCommand.CanExecute(true));
            Assert.False(asCommand.CanExecute(false));
            // Execute still runs here although CanExecute(false) is false, so Execute does not
            // check the predicate.
            asCommand.Execute(false);
            Assert.Equal(false, executed);

            // Raised from another context, the event goes to the one captured at construction.
            var raised = 0;
            command.CanExecuteChanged += (s, e) => raised++;
            command.RaiseCanExecuteChanged();
            // One Post shows the event went through the captured context. RecordingContext runs
            // the callback inline, so the handler has already counted 1.
            Assert.Equal(1, context.Posts);
            Assert.Equal(1, raised);

            var activeChanges = 0;
            command.IsActiveChanged += (s, e) => activeChanges++;
            command.IsActive = true;
            // Setting the same value a second time raises no event, so IsActiveChanged fires only
            // on a real change.
            command.IsActive = true;
            Assert.Equal(1, activeChanges);
        }

        [Fact]
        public void ScopedIsActiveSetsCommandsActiveForItsScope()
        {
            var first = new DelegateCommand(() => { });
            var second = new DelegateCommand<int>(v => { }, v => true);
            // Both the plain and the generic command are accepted. Construction sets IsActive to
            // true on each, and Dispose sets it back to false.
            using (new ScopedIsActive(first, second))
            {
                Assert.True(first.IsActive && second.IsActive);
            }
            Assert.False(first.IsActive || second.IsActive);
        }

        [Fact]
        public void ProgressReportMapsSubRangesOntoParentRange()
        {
            var progress = new SyncProgress();
            // The parent covers 20 to 60, and the sub-report covers 50 to 100 of that, which is 40
            // to 60. Update(50) is half of the sub-range: 40 + 0.5 × 20 = 50.
            var report = new ProgressReport(20, 60, progress);
            var sub = report.CreateSubProgressReport(50, 100);

            sub.Update(50, "half of the second half");
            Assert.Equal(50, progress.Last);
            // Values above 100 are rejected rather than clamped.
            Assert.Throws<ArgumentOutOfRangeException>(() => sub.Update(101, "too far"));
        }

        [Fact]
        public void SerializersRoundTripSettings()
        {
            // GetTempFileName creates an empty file, which Write overwrites. The finally block
            // deletes it even when an assertion fails.
            var path = Path.GetTempFileName();
            try
            {
                var settings = new ReadjustmentSettingInformation { TileLayoutRow = 2, TileLayoutColumn = 3, HorizontalEdgeBlendWidth = 120 };
                XmlSerializerUtil.Write(path, settings);
                var read = XmlSerializerUtil.Read<ReadjustmentSettingInformation>(path);
                Assert.Equal((2, 3, 120), (read.TileLayoutRow, read.TileLayoutColumn, read.HorizontalEdgeBlendWidth));
            }
            finally { File.Delete(path); }

            // Judging by the assertion, the constructor arguments are minimum vertical, maximum
            // vertical, minimum horizontal and maximum horizontal, in that order. Negative
            // minimums must survive the round trip.
            var json = JsonSerializer.SerializeToString(new FourCornerKeystoneMovableAreaInformation(-10, 20, -30, 40), true);
            var area = JsonSerializer.DeserializeFromString<FourCornerKeystoneMovableAreaInformation>(json);
            Assert.Equal((-10, 20, -30, 40), (area.MinimumVerticalRange, area.MaximumVerticalRange, area.MinimumHorizontalRange, area.MaximumHorizontalRange));
        }

        [Fact]
        public void FileUtilitiesCopyIntoTheNamedFolderAndRewriteWholeFiles()
        {
            string source = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Only the source folder is created, so SafeCopyAllFile must create the destination
            // itself.
            string destination = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A random folder name keeps runs apart. Cleanup finds the folder through
            // MakeFullPath.
            var manager = new MpaaFileManager(Path.GetRandomFileName());
            try
            {
                File.WriteAllText(Path.Combine(source, "ParameterPj1.bin"), "1");
                Assert.True(DirectoryUtils.SafeCopyAllFile(source, destination, "ParameterPj"));
                Assert.Equal("1", File.ReadAllText(Path.Combine(destination, "ParameterPj1.bin")));

                manager.CreateDirectory();
                using (var stream = new StreamWriter(manager.OpenWrite("a.txt"))) { stream.Write("longer"); }
                // Writing a shorter text over a longer one checks that OpenWrite truncates.
                // Without truncation the file would read "shortr".
                using (var stream = new StreamWriter(manager.OpenWrite("a.txt"))) { stream.Write("short"); }
                Assert.Equal("short", File.ReadAllText(manager.MakeFullPath("a.txt")));
            }
            finally
            {
                Directory.Delete(source, true);
                if (Directory.Exists(destination)) { Directory.Delete(destination, true); }
                // Deletes the manager's folder, found as the parent of a path inside it.
                Directory.Delete(Path.GetDirectoryName(manager.MakeFullPath("a.txt")), true);
            }
        }

        [Fact]
        public void DoubleEqualityComparerKeepsValuesWithinTheToleranceAsOneKey()
        {
            // With a tolerance of 0.01, 1.005 equals 1.0, so the set keeps one entry. 0.999 is
            // only 0.001 away and is found too. HashSet matches only on equal hash codes, so the
            // comparer must hash such close values alike.
            var values = new HashSet<double>(new DoubleEqualityComparer(0.01)) { 1.0, 1.005 };
            Assert.Single(values);
            Assert.Contains(0.999, values);
        }

        [Fact]
        public void RationalArithmeticKeepsLowestTerms()
        {
            // 1/2 + 1/3 = 3/6 + 2/6 = 5/6.
            var sum = new Rational(1, 2) + new Rational(1, 3);
            Assert.Equal("5/6", sum.ToString());
            // 3/6 − 4/6 = −1/6, with the sign shown on the numerator.
            Assert.Equal("-1/6", (new Rational(1, 2) - new Rational(4, 6)).ToString());
            // 4/6 reduces to 2/3, so the two are equal.
            Assert.True(new Rational(4, 6) == new Rational(2, 3));
            Assert.True(new Rational(1, 2) < new Rational(2, 3));
            // A zero denominator fails at construction, not at first use.
            Assert.Throws<ArgumentOutOfRangeException>(() => new Rational(1, 0));
        }

        /// <summary>
        /// Progress&lt;T&gt; would post each report to a context. This helper stores the value at
        /// once, so Last is already set when Update returns.
        /// </summary>
        private class SyncProgress : IProgress<int>
        {
            /// <summary>
            /// Starts at -1 so that a missing report can be told apart from a reported 0.
            /// </summary>
            public int Last { get; private set; } = -1;
            public void Report(int value) => Last = value;
        }

        private class RecordingContext : SynchronizationContext
        {
            public int Posts { get; private set; }
            /// <summary>
            /// Counts each post and runs the callback inline, so the post is both counted and
            /// finished before RaiseCanExecuteChanged returns.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                Posts++;
                d(state);
            }
        }
    }
}
