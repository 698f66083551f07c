/*
 * Checks the shared helpers: localized strings, the .NET checks, stored settings, option switches,
 * the Fn key, registry reads and writes, and launching stored programs. Each test sets the state
 * it needs through StateFiles or RegistryValue in using blocks, and anything created outside those
 * is removed in finally blocks so later tests do not see it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using CommLibs.Common;
using CommLibs.Options;
using Microsoft.Win32;
using Xunit;

namespace CommSuite.Tests {
    public class CommonTests {
        [Fact]
        public void NlsDataReadsTheLanguageFileAndFallsBackToTheDefault() {
            string folder = Path.Combine(Path.GetDirectoryName(typeof(NlsData).Assembly.Location), "Nls");
            string jpn = Path.Combine(folder, "jpn.txt");
            // NlsData loads its file in the constructor, so a new instance is needed after jpn.txt
            // is written; before that, the missing language file falls back to STRINGS.txt.
            using (new StateFiles("LanguageCode=jpn")) {
                try {
                    Assert.Equal("Show camera", new NlsData()["IDS_SHOWCAM_WPF"]);
                    File.WriteAllLines(jpn, new[] { "IDS_SHOWCAM_WPF=カメラを表示" }, Encoding.UTF8);
                    NlsData nls = new NlsData();
                    Assert.Equal("カメラを表示", nls["IDS_SHOWCAM_WPF"]);
                    Assert.Equal("IDS_NO_SUCH_TEXT", nls["IDS_NO_SUCH_TEXT"]);
                }
                finally {
                    // Deleting in finally keeps the language file from reaching other tests even
                    // when an assertion fails.
                    File.Delete(jpn);
                }
            }
        }

        [Fact]
        public void DotNetCheckFollowsTheRegistry() {
            using (RegistryValue.DotNet4(1))
                Assert.True(CheckForDotNet.IsDotNetInstalled(DotNet.v4, "Test"));
            using (RegistryValue.DotNet4(0))
                Assert.False(CheckForDotNet.IsDotNetInstalled(DotNet.v4, "Test"));
            // The installers' list for this machine's architecture, in the 32-bit view.
            string desktop = @"SOFTWARE\dotnet\Setup\InstalledVersions\" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant()
                             + @"\sharedfx\Microsoft.WindowsDesktop.App";
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)) {
                // A 5.x desktop runtime does not satisfy the version 6 check, while a 6.0 entry
                // does.
                using (new RegistryValue(machine, desktop, "5.0.17", 1))
                    Assert.False(CheckForDotNet.IsDotNetInstalled(DotNet.WindowsDesktopRuntime6, "Test"));
                using (new RegistryValue(machine, desktop, "6.0.36", 1))
                    Assert.True(CheckForDotNet.IsDotNetInstalled(DotNet.WindowsDesktopRuntime6, "Test"));
            }
        }

        [Fact]
        public void StoredSettingsRoundTrip() {
            // The path has a space, to show that it round-trips whole.
            using (var s = new StateFiles("InstPath=/opt/comm util")) {
                StringBuilder text = new StringBuilder(1024);
                Assert.True(DllInvoke.GetInstPath(text));
                Assert.Equal("/opt/comm util", text.ToString());

                string wav = Path.Combine(s.Dir, "a.wav");
                Assert.False(DllInvoke.IsSoundFile());
                // SetSoundFile refuses a path whose file does not exist and accepts it once an
                // empty file is there.
                Assert.False(DllInvoke.SetSoundFile(wav));
                File.WriteAllBytes(wav, new byte[0]);
                Assert.True(DllInvoke.SetSoundFile(wav));
                text.Clear();
                Assert.True(DllInvoke.IsSoundFile() && DllInvoke.GetSoundFile(text));
                Assert.Equal(wav, text.ToString());

                // 7 is a marker: with nothing stored, GetTrayNotifyState leaves the ref value
                // untouched.
                uint state = 7;
                DllInvoke.GetTrayNotifyState(ref state);
                Assert.Equal(7u, state);
                DllInvoke.SetTrayNotifyState(1);
                DllInvoke.GetTrayNotifyState(ref state);
                Assert.Equal(1u, state);
            }
        }

        [Fact]
        public void OptionSwitchesToggleFromEachState() {
            using (var s = new StateFiles("PopUpSupport=1", "PopUpState=0", "TrayIconSupport=1", "TrayIconState=5")) {
                PopUp popUp = new PopUp();
                // OnOff flips the stored 0 to 1 and then back to 0.
                Assert.True(popUp.OnOff());
                Assert.Equal(1u, popUp.CurrentState);
                Assert.True(popUp.OnOff());
                Assert.Equal(0u, popUp.CurrentState);

                TrayIcon tray = new TrayIcon();
                // A stored 5 is neither on nor off, so OnOff refuses it and leaves 5.
                Assert.False(tray.OnOff());
                Assert.Equal(5u, tray.CurrentState);
            }
            using (var s = new StateFiles("TrayIconState=1")) {
                TrayIcon tray = new TrayIcon();
                // Without a support key, OnOff fails and the stored 1 stays; a switch with no
                // stored state reads 0xFF.
                Assert.False(tray.IsSupport());
                Assert.False(tray.OnOff());
                Assert.Equal("1", s.Read()["TrayIconState"]);
                Assert.Equal(0xFFu, new PopUp().CurrentState);
            }
        }

        [Fact]
        public void FnKeyActionsNeedTheirFeature() {
            using (var s = new StateFiles("FnKeySupport=1", "FnKeyState=2", "CamMuteSupport=0", "FnKeyText=Hotkey")) {
                FnKey fnKey = new FnKey();
                Assert.Equal(2u, fnKey.CurrentState);
                // CamMute support is 0 and no program path is stored, so both actions fail, while
                // SetOsd needs only FnKey support and sets the state to 1.
                Assert.False(fnKey.SetCamMute());
                Assert.False(fnKey.SetSkype());
                Assert.True(fnKey.SetOsd());
                Assert.Equal(1u, fnKey.CurrentState);
                Assert.Equal("Hotkey", fnKey.SetFnText("Fn"));
            }
            using (new StateFiles()) {
                FnKey fnKey = new FnKey();
                // With nothing stored, even SetOsd fails and SetFnText hands back the text it was
                // given.
                Assert.False(fnKey.SetOsd());
                Assert.Equal("Fn", fnKey.SetFnText("Fn"));
            }
        }

        [Fact]
        public void AboutVersionReadsTheUninstallEntry() {
            const string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{88C6A6D9-324C-46E8-BA87-563D14021442}_is1";
            UIntPtr hklm = (UIntPtr)0x80000002u;
            StringBuilder text = new StringBuilder(1024);
            int size = text.Capacity;
            using (new RegistryValue(Registry.LocalMachine, key, "DisplayVersion", "2.5.1")) {
                Assert.True(DllInvoke.GetRegistrySZ(hklm, key, "DisplayVersion", text, ref size));
                Assert.Equal("2.5.1", text.ToString());
                // size comes back as the value's length, five characters for 2.5.1.
                Assert.Equal(5, size);
                size = 5;
                // A buffer of exactly five characters is refused for the five-character value.
                Assert.False(DllInvoke.GetRegistrySZ(hklm, key, "DisplayVersion", new StringBuilder(5), ref size));
            }
            using (new RegistryValue(Registry.LocalMachine, key, "DisplayVersion", 7)) {
                size = 1024;
                // A number stored under the name is not read as a string.
                Assert.False(DllInvoke.GetRegistrySZ(hklm, key, "DisplayVersion", new StringBuilder(1024), ref size));
            }
        }

        [Fact]
        public void StartRecordsSupportInTheRegistry() {
            const string support = @"Software\EVRITRA\COMMUTIL\Support";
            // The key is removed before and after, so a value left from an earlier run cannot make
            // the test pass.
            Registry.CurrentUser.DeleteSubKeyTree(support, false);
            try {
                using (new StateFiles("CamMuteSupport=1", "CameraSupport=1")) {
                    DllInvoke.InitializeSupportRegistryEntries();
                    // The entries are written as 1 for the supported CamMute and 0 for Beam, which
                    // has no support key.
                    Assert.Equal(1, Registry.GetValue(@"HKEY_CURRENT_USER\" + support, "CamMute", null));
                    Assert.Equal(0, Registry.GetValue(@"HKEY_CURRENT_USER\" + support, "Beam", null));
                }
            }
            finally {
                Registry.CurrentUser.DeleteSubKeyTree(support, false);
            }
        }

        [Fact]
        public void StoredProgramsLaunchOnlyWhenTheirFileExists() {
            using (var s = new StateFiles()) {
                string script = Path.Combine(s.Dir, "main.sh"), ran = Path.Combine(s.Dir, "ran");
                // The script touches a marker file, so the test can see that it really ran.
                File.WriteAllText(script, "#!/bin/sh\ntouch '" + ran + "'\n");
                System.Diagnostics.Process.Start("chmod", "+x '" + script + "'").WaitForExit();
                Assert.False(new MainExe().IsSupport());
                Assert.False(new MainExe().Launch());
                // These settings point MainExe at the script and the second program at a missing
                // file, so only MainExe launches.
                File.AppendAllText(s.CommFunc, "MainExePath=" + script + "\nSkypePath=" + Path.Combine(s.Dir, "none") + "\n");
                Assert.False(new Skype().Launch());
                Assert.True(new MainExe().Launch());
                // Polls up to 50 times 20 ms, about one second, since Launch does not wait for the
                // script.
                for (int i = 0; i < 50 && !File.Exists(ran); i++) System.Threading.Thread.Sleep(20);
                Assert.True(File.Exists(ran));
            }
        }
    }
}
