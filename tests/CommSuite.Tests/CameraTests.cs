/*
 * Checks the camera layer against state written for each test: the listed sizes and support flags
 * decide whether CamBitmap starts, how a frame is fitted, which tuning values are accepted and how
 * the virtual camera installs.
 */
using System.IO;
using System.Text;
using System.Threading;
using CommLibs.Camera;
using CommLibs.Common;
using Xunit;

namespace CommSuite.Tests {
    public class CameraTests {
        /// <summary>
        /// The sizes are stored out of order, so the sorted list below shows GetSortedSize ordering
        /// them from smallest to largest.
        /// </summary>
        const string Sizes = "CameraSizes=640x480,1280x720,320x240";

        [Fact]
        public void CameraStartsAndFitsItsFrameIntoTheGrid() {
            using (var s = new StateFiles("CameraSupport=1", Sizes, "CamRegWidth=640", "CamRegHeight=480")) {
                CamBitmap cam = CamBitmap.GetIns();
                Assert.True(cam.Init() && cam.CreateMemory());
                Assert.Equal(new[] { "320 X 240", "640 X 480", "1280 X 720" },
                             cam.GetSortedSize().ConvertAll(z => new CamBoxItems(z.Width, z.Height).ToString()).ToArray());
                // A 1280x720 frame fitted into 320x240 keeps its ratio at the full width: 720 ×
                // 320 / 1280 = 180, and the started size replaces the stored 640x480.
                Assert.True(cam.StartCamera(320, 240, 1280, 720));
                Assert.Equal(320.0, cam.CalculatedWidth);
                Assert.Equal(180.0, cam.CalculatedHeight);
                Assert.Equal("1280 X 720", cam.GetRegWidth() + " X " + cam.GetRegHeight());

                // Frames may arrive late, so up to ten polls 40 ms apart, about 400 ms, are
                // allowed for the first buffer.
                bool frame = false;
                for (int i = 0; i < 10 && !frame; i++) {
                    frame = cam.GetCurrentBuffer(true);
                    if (!frame) Thread.Sleep(40);
                }
                Assert.True(frame);
                // 1280 × 720 × 4 + 100 = 3,686,500 bytes, and the snapshot file is expected to
                // have exactly that length.
                cam.SaveTempSnapshot(1280 * 720 * 4 + 100);
                Assert.Equal(1280 * 720 * 4 + 100, new FileInfo(s.CommFunc + ".snapshot").Length);
                Assert.True(cam.StopCamera());
                Assert.False(cam.GetCurrentBuffer(true));
            }
        }

        [Fact]
        public void CameraDoesNotStartWhenBusyMissingOrSizeUnknown() {
            // A busy camera refuses to start, and so does a requested 40x480, which is not in the
            // size list.
            using (new StateFiles("CameraSupport=1", Sizes, "CameraBusy=1"))
                Assert.False(CamBitmap.GetIns().StartCamera(320, 240, 640, 480));
            using (new StateFiles("CameraSupport=1", Sizes))
                Assert.False(CamBitmap.GetIns().StartCamera(320, 240, 40, 480));
            // Without CameraSupport every step fails and nothing is written, so CameraSizes stays
            // the only stored key.
            using (var s = new StateFiles(Sizes)) {
                Assert.False(CamBitmap.GetIns().Init());
                Assert.False(CamBitmap.GetIns().CreateMemory());
                Assert.False(CamBitmap.GetIns().StartCamera(320, 240, 640, 480));
                Assert.Equal(new[] { "CameraSizes" }, s.Read().Keys);
            }
        }

        [Fact]
        public void CameraModeChangesWhenSupported() {
            using (new StateFiles("CamModeSupport=1", "CamModeState=0")) {
                Assert.True(new CamMode().SetFace());
                Assert.Equal(1u, new CamMode().CurrentState);
                Assert.True(new CamMode().SetDesk());
                Assert.Equal(2u, new CamMode().CurrentState);
            }
            using (new StateFiles("CamModeState=0"))
                Assert.False(new CamMode().SetFace());
        }

        [Fact]
        public void TuningStaysInTheDriverRangeAndResetsToDefault() {
            // ContrastRange holds minimum, maximum, step and default, read back with the current
            // 70.
            using (var s = new StateFiles("ContrastRange=0,100,1,50", "Contrast=70")) {
                int min = 0, max = 0, delta = 0, def = 0, current = 0;
                Assert.True(CamBitmap.GetIns().ContrastInit(ref min, ref max, ref delta, ref def, ref current));
                Assert.Equal(new[] { 0, 100, 1, 50, 70 }, new[] { min, max, delta, def, current });
                Assert.Equal(CamBitmap.GetIns().S_OK, DllInvoke.SetContrast((uint)def));
                // 101 is above the maximum of 100 and is refused, so the current value afterwards
                // is the accepted default 50.
                Assert.NotEqual(CamBitmap.GetIns().S_OK, DllInvoke.SetContrast(101));
                Assert.True(CamBitmap.GetIns().ContrastInit(ref min, ref max, ref delta, ref def, ref current));
                Assert.Equal(50, current);

                // With no brightness range stored, both init and set fail.
                Assert.False(CamBitmap.GetIns().BrightnessInit(ref min, ref max, ref delta, ref def, ref current));
                Assert.NotEqual(CamBitmap.GetIns().S_OK, DllInvoke.SetBrightness(10));
            }
        }

        [Fact]
        public void VirtualCameraInstallsNowOrLaterAndUninstalls() {
            using (var s = new StateFiles()) {
                VCamInst inst = new VCamInst();
                // With manual install off, Install is expected to add no device, and UnInstall
                // then has nothing to remove.
                DllInvoke.SetManualInstall(0);
                inst.Install();
                Assert.False(DllInvoke.FindVirtualCameraDevice());
                Assert.False(inst.UnInstall());

                // With manual install on and the installed flag set, Install adds the device.
                DllInvoke.SetManualInstall(1);
                inst.SetInstalledReg(1);
                inst.Install();
                Assert.True(DllInvoke.FindVirtualCameraDevice());
                // After LaterRestartUnInstall and RestartClear, UnInstall removes the device and
                // the pending state reads 0.
                Assert.True(inst.LaterRestartUnInstall());
                inst.RestartClear();
                Assert.True(inst.UnInstall());
                Assert.False(DllInvoke.FindVirtualCameraDevice());
                Assert.Equal("0", s.Read()["VCamUninstallPendingState"]);
            }
        }
    }
}
