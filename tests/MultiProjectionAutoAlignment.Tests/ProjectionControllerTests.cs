/*
 * Tests the projection controller managers against two StandInProjector instances shared through a
 * class fixture. xUnit builds a new test class object for each test. The constructor therefore
 * resets the projector values that tests change, installs the test language resource, and builds a
 * new context around a RecordingDialogHelper with one row per projector found by address. Each
 * test then fetches values into rows or sets values on the checked rows. It asserts both the
 * values the StandInProjector now holds and the warnings the dialog helper recorded.
 */
using System;
using System.Drawing;
using System.Linq;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;
using MultiProjectionAutoAlignment.Models.DomainLayer;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;
using MultiProjectionAutoAlignment.Tests.Support;
using MultiProjectionAutoAlignment.ViewModels;
using ProjectorStandIn;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    /// <summary>
    /// Two stand-in projectors on 127.0.9.2 and 127.0.9.3, shared by the tests of this class.
    /// </summary>
    public sealed class ControllerStandIns : StandInFixture
    {
        public ControllerStandIns() : base("127.0.9.2", "127.0.9.3") { }
    }

    public class ProjectionControllerTests : IClassFixture<ControllerStandIns>
    {
        private readonly StandInProjector[] _standIns;
        private readonly RecordingDialogHelper _dialog = new RecordingDialogHelper();
        private readonly ProjectionControllerContext _context;
        /// <summary>
        /// Built in the same order as _standIns, so _rows[i] belongs to _standIns[i].
        /// </summary>
        private readonly ProjectionControllerProjectorInfo[] _rows;

        public ProjectionControllerTests(ControllerStandIns standIns)
        {
            TestLanguageResource.Install();
            _standIns = standIns.StandIns;
            foreach (StandInProjector standIn in _standIns)
            {
                // The fixture's projectors keep their values between tests, so the keystone, edge
                // blend and panel size that tests change or check are reset here.
                standIn.Values["4CNR"] = "0,0,0,0,0,0,0,0";
                standIn.Values["EB"] = "OFF";
                standIn.PanelSize = new Size(1920, 1200);
            }
            _context = new ProjectionControllerContext(_dialog);
            // Rows start unchecked. Each test checks only the rows that a set should reach.
            _rows = _standIns.Select(b => new ProjectionControllerProjectorInfo(DetectProjector.Instance.SearchProjectorByIPAddress(b.Address))).ToArray();
        }

        /// <summary>
        /// A new array on each access, holding all five managers, so one loop can fill every part
        /// of a row.
        /// </summary>
        private IProjectionControllerManager[] Managers => new IProjectionControllerManager[]
        {
            _context.BasicControlManager, _context.OpticalControlManager, _context.KeystoneControlManager, _context.BlendingManager, _context.ColorSettingManager,
        };

        [Fact]
        public void FetchValuesFillsTheRowWithTheProjectorsValues()
        {
            // Power is not set here. The On assertion relies on what the StandInProjector already
            // reports.
            StandInProjector standIn = _standIns[0];
            standIn.Values["INPUT"] = "HDMI2";
            standIn.Values["TPTN"] = "CB1";
            standIn.Values["PFEN"] = "ON";
            standIn.Values["KSSW"] = "4CNR";
            // The first of the eight values becomes TopLeftX and the last becomes BottomLeftY,
            // which are checked below as 1 and 8.
            standIn.Values["4CNR"] = "1,2,3,4,5,6,7,8";
            standIn.Values["EB_L_WD"] = "120";
            standIn.Values["IMAGE"] = "CINEMA";
            // Red, green and blue gains. Blue is the third value, 300.
            standIn.Values["WBRGB"] = "100,200,300";

            ProjectionControllerProjectorInfo row = _rows[0];
            foreach (IProjectionControllerManager manager in Managers)
            {
                manager.FetchValues(row.Projector, row);
            }

            Assert.Equal(PowerStatus.On, row.BasicControl.Power);
            Assert.Equal(InputSourceMode.InputFromHdmi2, row.BasicControl.InputSource);
            Assert.Equal(TestPatternMode.ColorBar, row.BasicControl.TestPattern);
            Assert.True(row.OpticalControl.MarginalFocusEnabled);
            Assert.Equal(KeystoneMode.FourCorner, row.KeystoneControl.KeystoneMode);
            Assert.Equal(new[] { 1, 8 }, new[] { row.KeystoneControl.FourCornerKeystone.TopLeftX, row.KeystoneControl.FourCornerKeystone.BottomLeftY });
            Assert.Equal(120, row.Blending.EdgeBlendingLeftWidth);
            Assert.Equal(ImageMode.Cinema, row.ColorSetting.ImageMode);
            Assert.Equal(300, row.ColorSetting.ScreenColorAdjustGainBlue);
        }

        [Fact]
        public void SettingChangesOnlyTheCheckedProjectors()
        {
            // The second row stays unchecked to show that the set skips it.
            _rows[0].Checked = true;

            _context.BlendingManager.SetEdgeBlendingEnabled(_rows, true);

            Assert.Equal(new[] { "ON", "OFF" }, _standIns.Select(b => b.Values["EB"]));
            // After a successful set the row itself holds the new value, without another fetch.
            Assert.True(_rows[0].Blending.EdgeBlendingEnabled);
            Assert.Empty(_dialog.Warnings);
        }

        [Fact]
        public void AnEmptyFieldIsNotSentAndNotReported()
        {
            // The image modes differ, so the input area leaves the image mode empty.
            _standIns[0].Values["IMAGE"] = "STANDARD";
            _standIns[1].Values["IMAGE"] = "CINEMA";
            Array.ForEach(_rows, b => b.Checked = true);
            ProjectionControllerProjectorInfo editValues = new ProjectionControllerProjectorInfo();
            foreach (ProjectionControllerProjectorInfo row in _rows)
            {
                _context.ColorSettingManager.FetchValues(row.Projector, row);
            }
            // Merges the fetched rows into editValues, which leaves ImageMode empty because the
            // modes differ.
            _context.ColorSettingManager.UpdateInputArea(_rows, editValues);
            editValues.ColorSetting.Sharpness = 3;

            // The empty image mode must not be sent, so each projector keeps its own mode.
            // Sharpness 3 reaches both.
            _context.ColorSettingManager.SetImageMode(_rows, editValues.ColorSetting.ImageMode);
            _context.ColorSettingManager.SetSharpness(_rows, editValues.ColorSetting.Sharpness);

            Assert.Equal(new[] { "STANDARD", "CINEMA" }, _standIns.Select(b => b.Values["IMAGE"]));
            Assert.Equal(new[] { "3", "3" }, _standIns.Select(b => b.Values["SHARP"]));
            Assert.Empty(_dialog.Warnings);
        }

        [Fact]
        public void ProjectorThatRefusesIsReportedAndTheOtherStillGetsTheValue()
        {
            // The smaller panel of the second projector leaves a corner at 200 outside its movable area (e:000A).
            _standIns[1].PanelSize = new Size(100, 100);
            Array.ForEach(_rows, b => b.Checked = true);

            // Only TopLeftX is given. The other corners default to 0, so the first projector gets
            // 200,0,0,0,0,0,0,0.
            _context.KeystoneControlManager.SetFourCornerKeystone(_rows, new FourCornerKeystone { TopLeftX = 200 });

            Assert.Equal("200,0,0,0,0,0,0,0", _standIns[0].Values["4CNR"]);
            // The refusing projector keeps its reset value, while the first projector was still
            // written. A failure on one projector does not stop the others.
            Assert.Equal("0,0,0,0,0,0,0,0", _standIns[1].Values["4CNR"]);
            // Exactly one warning, naming the failing projector by its address in brackets.
            Assert.Contains("[127.0.9.3]", Assert.Single(_dialog.Warnings));
        }
    }
}
