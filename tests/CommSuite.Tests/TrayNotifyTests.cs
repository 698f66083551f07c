/*
 * These tests seed an install path in the CommFunc state and a blank 640×480 bg.bmp, set the .NET
 * Framework 4 Install value, and run the program's Startup.Main with one argument. Then they check
 * the CiuFile registry value and the generated bgciu.bmp. The expected image is rebuilt
 * independently by drawing the IDS_INUSE2 string centred in white 20pt Tahoma, and it is compared
 * byte for byte.
 */
using System;
using System.Drawing;
using System.IO;
using CommLibs.Common;
using Microsoft.Win32;
using Xunit;

namespace CommSuite.Tests {
    public class TrayNotifyTests {
        const string CiuKey = @"HKEY_CURRENT_USER\Software\EVRITRA\COMMUTIL\TrayCtrlNotify";
        static readonly Type Startup = System.Reflection.Assembly.Load("NSTrayCtrlNotify").GetType("NSTrayCtrlNotify.Startup");

        // Mono keeps the Windows separator literal: the program's "<InstPath>\bg.bmp" and "\bgciu.bmp"
        // (TEMP is empty there) are single file names.
        static void RunOverlay(StateFiles s, string inst, string arg) {
            // CiuFile is cleared before every run, so a value left by an earlier test cannot
            // satisfy or spoil the assertions.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\EVRITRA\COMMUTIL\TrayCtrlNotify"))
                key.DeleteValue("CiuFile", false);
            using (Bitmap bg = new Bitmap(640, 480)) bg.Save(inst + "\\bg.bmp");
            string cwd = Environment.CurrentDirectory;
            // The program's relative "\bgciu.bmp" resolves against the current directory, so it is
            // pointed at the test directory. The finally block restores it even if Main throws,
            // because the setting is process-wide.
            Environment.CurrentDirectory = s.Dir;
            try {
                // Install=1 lets the runtime check pass. Disposing puts back the previous value or
                // deletes it.
                using (RegistryValue.DotNet4(1))
                    StateFiles.RunMain(Startup, arg);
            }
            finally {
                Environment.CurrentDirectory = cwd;
            }
        }

        static string NewInstall(StateFiles s) {
            string inst = Path.Combine(s.Dir, "inst");
            Directory.CreateDirectory(inst);
            // Appended, because the StateFiles constructor already created an empty CommFunc file.
            File.AppendAllText(s.CommFunc, "InstPath=" + inst + "\n");
            return inst;
        }

        [Fact]
        public void OverlayNlsDrawsTheInUseTextOnTheBackground() {
            using (var s = new StateFiles()) {
                string inst = NewInstall(s);
                RunOverlay(s, inst, "OVERLAY_NLS");

                Assert.Equal("\\bgciu.bmp", Registry.GetValue(CiuKey, "CiuFile", null));
                byte[] plain = File.ReadAllBytes(inst + "\\bg.bmp");
                using (Bitmap expected = new Bitmap(inst + "\\bg.bmp"))
                using (Graphics g = Graphics.FromImage(expected)) {
                    StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                    g.DrawString(new NlsData()["IDS_INUSE2"], new Font("Tahoma", 20), Brushes.White, new RectangleF(0, 0, 640, 480), format);
                    expected.Save(Path.Combine(s.Dir, "expected.bmp"));
                    // On Mono "\bgciu.bmp" is not rooted, so Path.Combine yields a name inside
                    // s.Dir.
                    byte[] written = File.ReadAllBytes(Path.Combine(s.Dir, "\\bgciu.bmp"));
                    Assert.Equal(File.ReadAllBytes(Path.Combine(s.Dir, "expected.bmp")), written);
                    // This rules out a bgciu.bmp that is just an unchanged copy of the background.
                    Assert.NotEqual(plain, written);
                }
            }
        }

        [Fact]
        public void OtherArgumentOrMissingInstallPathWritesNothing() {
            using (var s = new StateFiles()) {
                string inst = NewInstall(s);
                RunOverlay(s, inst, "OVERLAY");
                // WriteAllText replaces the whole state, so InstPath now names a directory that
                // was never created.
                File.WriteAllText(s.CommFunc, "InstPath=" + Path.Combine(s.Dir, "gone") + "\n");
                RunOverlay(s, inst, "OVERLAY_NLS");

                // Neither the "OVERLAY" run nor the run with a missing install path may set
                // CiuFile or write the image.
                Assert.Null(Registry.GetValue(CiuKey, "CiuFile", null));
                Assert.False(File.Exists(Path.Combine(s.Dir, "\\bgciu.bmp")));
            }
        }
    }
}
