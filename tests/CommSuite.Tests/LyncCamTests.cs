/*
 * Each test writes device and active lines into the Lync state file named by LYNC_STATE, invokes
 * LyncCam's Main through reflection, and then reads the rewritten file and the CommFunc state
 * back. The tests show that a single "start" argument moves the active camera off the VGA-limited
 * camera, and that any other argument count leaves both files untouched.
 */
using System.IO;
using Xunit;

namespace CommSuite.Tests {
    public class LyncCamTests {
        /// <summary>
        /// The type is resolved once per class from the assembly loaded by name, so every test
        /// calls the same Main.
        /// </summary>
        static readonly System.Type Program = System.Reflection.Assembly.Load("LyncCam").GetType("LyncCam.Program");

        [Fact]
        public void VirtualCameraActiveSwitchesToIntegratedCamera() {
            using (var s = new StateFiles()) {
                // Two devices are listed and the VGA-limited camera is active, so the run must
                // activate Integrated Camera and record LyncCamState as "1".
                File.WriteAllLines(s.Lync, new[] { "device=Integrated Camera", "device=Camera Plus (VGA Resolution Maximum)",
                                                   "active=Camera Plus (VGA Resolution Maximum)" });
                StateFiles.RunMain(Program, "start");
                Assert.Contains("active=Integrated Camera", File.ReadAllLines(s.Lync));
                Assert.Equal("1", s.Read()["LyncCamState"]);
            }
        }

        [Fact]
        public void WrongArgumentCountChangesNothing() {
            using (var s = new StateFiles()) {
                string[] lync = { "device=Integrated Camera", "active=Camera Plus (VGA Resolution Maximum)" };
                File.WriteAllLines(s.Lync, lync);
                // This runs with no arguments and then with two. Neither run may rewrite the file
                // or add LyncCamState.
                StateFiles.RunMain(Program);
                StateFiles.RunMain(Program, "a", "b");
                Assert.Equal(lync, File.ReadAllLines(s.Lync));
                Assert.False(s.Read().ContainsKey("LyncCamState"));
            }
        }

        [Fact]
        public void MonitorCameraIsTriedOnlyWithoutIntegratedCamera() {
            // No plain "Integrated Camera" device is listed here, so the first run must fall back
            // to the monitor camera.
            string[] cameras = { "device=Lenovo Monitor Integrated Camera", "device=Lenovo EasyCamera",
                                 "device=Camera Plus (VGA Resolution Maximum)", "active=Camera Plus (VGA Resolution Maximum)" };
            using (var s = new StateFiles()) {
                File.WriteAllLines(s.Lync, cameras);
                StateFiles.RunMain(Program, "start");
                Assert.Contains("active=Lenovo Monitor Integrated Camera", File.ReadAllLines(s.Lync));
            }
            // A fresh StateFiles gives a new directory, so this second run does not see the first
            // run's result.
            using (var s = new StateFiles()) {
                File.WriteAllLines(s.Lync, cameras);
                // The plain integrated camera is appended last and must still win, so list order
                // does not decide.
                File.AppendAllLines(s.Lync, new[] { "device=Integrated Camera" });
                StateFiles.RunMain(Program, "start");
                Assert.Contains("active=Integrated Camera", File.ReadAllLines(s.Lync));
            }
        }
    }
}
