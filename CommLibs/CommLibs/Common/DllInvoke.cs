/*
 * Declares the product's native calls and the small managed helpers built on them. Most helpers
 * map a named feature or setting onto the generic calls IsFeatureSupport, GetFeatureState,
 * SetFeatureState, GetSetting and SetSetting, so string names stand for driver states, stored
 * settings and messages to the other parts. Camera frames, audio endpoints and sound playback have
 * calls of their own. The user32 window functions, OS version checks, registry reads, the support
 * flags and the Jump List are handled here as well.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace CommLibs.Common
{
    /// <summary>
    /// The native calls of the suite: the maker's CommFunc.dll (drivers, stored settings, camera,
    /// audio endpoints, messages to the other parts) and user32.dll for the window functions.
    /// </summary>
    public static class DllInvoke
    {
        /// <summary>
        /// Every product call goes through this one library, which is loaded at the first call; if
        /// the library is absent, that call throws DllNotFoundException.
        /// </summary>
        private const string COMMFUNC = "CommFunc.dll";
        /// <summary>
        /// The success code returned by the volume and camera-value calls; callers compare against
        /// it instead of treating the results as booleans.
        /// </summary>
        internal const uint S_OK = 0;

        #region CommFunc.dll
        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool IsFeatureSupport(string feature);

        /// <summary>
        /// Returns false when the driver gives no answer. Callers seed state beforehand, as
        /// DriverSwitch does with UNKNOWN, and use it only when the result is true.
        /// </summary>
        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool GetFeatureState(string feature, ref uint state);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool SetFeatureState(string feature, uint state);

        /// <summary>
        /// Private so that every read goes through the wrapper below, which supplies the size from
        /// the buffer.
        /// </summary>
        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        private static extern bool GetSetting(string name, StringBuilder buffer, int size);

        /// <summary>
        /// Reached only through SetSoundFile, which first checks that the file exists.
        /// </summary>
        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        private static extern bool SetSetting(string name, string value);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool CameraStart(uint width, uint height);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool CameraStop();

        /// <summary>
        /// The buffer must hold width*height*4 bytes, one 32-bit pixel each; for example, 640x480
        /// needs 1,228,800 bytes.
        /// </summary>
        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool CameraGetFrame(byte[] buffer, uint width, uint height);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool SaveTempSnapshot(byte[] buffer, int size);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool GetCameraRange(string name, ref int min, ref int max, ref int delta, ref int defaultValue, ref int current);

        /// <summary>
        /// Returns S_OK or a failure code rather than a bool; the public wrappers pass it through
        /// unchanged.
        /// </summary>
        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        private static extern uint SetCameraValue(string name, int value);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        public static extern uint LaunchSettings2(IntPtr hWnd);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool InstallVCam();

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool UnInstallVCam();

        /// <summary>
        /// The volume is exchanged on the device's 0.0-1.0 scale; S_OK means success.
        /// </summary>
        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern uint GetEndpointVolume(bool capture, ref float volume);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern uint SetEndpointVolume(bool capture, float volume);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool PlaySoundFile(string path);

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool StopSoundFile();

        [DllImport(COMMFUNC, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern bool IsSoundPlaying();
        #endregion

        #region user32.dll
        /// <summary>
        /// True while the window is minimized.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Posts the show command to the window's thread without waiting for it to be carried out.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        #endregion

        /// <summary>
        /// The builder's capacity is the size handed to the native side, so callers size it for the
        /// longest expected value, e.g. 1024 for paths.
        /// </summary>
        internal static bool GetSetting(string name, StringBuilder buffer)
        {
            return GetSetting(name, buffer, buffer.Capacity);
        }

        // OS version
        public static bool IsWin7OrLater()
        {
            // Windows 7 is version 6.1, so 6.1 and higher pass, and 6.0 fails.
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 1);
        }

        public static bool IsWinXP()
        {
            // Major version 5 covers versions 5.0 to 5.2, not only one release.
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5;
        }

        // Stored settings of the product
        public static bool GetIniKeyString(StringBuilder langCode) { return GetSetting("LanguageCode", langCode); }
        public static bool GetInstPath(StringBuilder path) { return GetSetting("InstPath", path); }
        public static bool GetBiosID(StringBuilder id) { return GetSetting("BiosID", id); }
        /// <summary>
        /// Only whether a sound file setting can be read; the value goes into a discarded buffer.
        /// </summary>
        public static bool IsSoundFile() { return GetSetting("SoundFile", new StringBuilder(1024)); }
        public static bool GetSoundFile(StringBuilder path) { return GetSetting("SoundFile", path); }
        /// <summary>
        /// An empty, null or missing path fails File.Exists, so nothing is stored and false is
        /// returned.
        /// </summary>
        public static bool SetSoundFile(string path) { return File.Exists(path) && SetSetting("SoundFile", path); }
        /// <summary>
        /// These flag wrappers ignore the native result, so a failed write goes unnoticed.
        /// </summary>
        public static void SetTrayNotifyState(uint state) { SetFeatureState("TrayNotify", state); }
        public static void GetTrayNotifyState(ref uint state) { GetFeatureState("TrayNotify", ref state); }
        public static void SetManualInstall(int manual) { SetFeatureState("ManualInstall", (uint)manual); }
        public static void GetAutoBeamFormingWindowState(ref uint state) { GetFeatureState("AutoBeamFormingWindow", ref state); }
        internal static void SetAutoBeamFormingWindowState(uint state) { SetFeatureState("AutoBeamFormingWindow", state); }

        /// <summary>Reads a REG_SZ value; size enters as the buffer's capacity and leaves as the text's length.</summary>
        public static bool GetRegistrySZ(UIntPtr hive, string subKey, string valueName, StringBuilder buffer, ref int size)
        {
            // The hive value 0x80000001 selects the current user; every other value reads the
            // local machine.
            Microsoft.Win32.RegistryKey root = hive == (UIntPtr)0x80000001u ? Microsoft.Win32.Registry.CurrentUser : Microsoft.Win32.Registry.LocalMachine;
            using (Microsoft.Win32.RegistryKey key = root.OpenSubKey(subKey))
            {
                string value = key == null ? null : key.GetValue(valueName) as string;
                // For example, size 260 with a 300-character value returns false and leaves the
                // buffer untouched. A value of exactly size characters is also refused, and a
                // non-string value reads as null.
                if (value == null || value.Length >= size)
                    return false;
                // The text is appended rather than replacing the contents, so callers pass an
                // empty builder.
                buffer.Append(value);
                size = value.Length;
                return true;
            }
        }

        /// <summary>The folder of the running program, without a trailing separator.</summary>
        public static bool GetModulePath(StringBuilder path)
        {
            // BaseDirectory ends with a separator, for example a folder path ending in a
            // backslash, and the trim removes it.
            path.Append(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'));
            return true;
        }

        // Camera tuning: S_OK, or E_FAIL when the camera has no such value or it is out of range
        public static uint SetContrast(uint value) { return SetCameraValue("Contrast", (int)value); }
        /// <summary>
        /// The value is cast to int for the native call and passed through unchanged.
        /// </summary>
        public static uint SetBrightness(uint value) { return SetCameraValue("Brightness", (int)value); }
        public static uint SetSaturation(uint value) { return SetCameraValue("Saturation", (int)value); }

        // Messages to the drivers and the other parts
        public static void StartRecording() { SetFeatureState("Recording", 1); }
        /// <summary>
        /// Each message is a feature state write, and its result is ignored.
        /// </summary>
        public static void StopRecording() { SetFeatureState("Recording", 0); }
        public static void SetSkypeVideoToVCam() { SetFeatureState("SkypeVideoToVCam", 1); }
        public static void SendCommUtilOpenMessage() { SetFeatureState("CommUtilOpenMessage", 1); }

        /// <summary>Records which features this PC supports, for the other parts to read.</summary>
        public static void InitializeSupportRegistryEntries()
        {
            // Each name is written as DWORD 1 or 0 under the current user's Support key.
            // Registry.SetValue creates the key if it is missing and overwrites earlier values.
            string[] features = { "Camera", "CamMute", "CamMode", "Cmd", "Beam", "Far", "Voip", "Tablet", "KeyNoise", "LowMic" };
            foreach (string feature in features)
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\EVRITRA\COMMUTIL\Support", feature, IsFeatureSupport(feature) ? 1 : 0);
        }

        /// <summary>The taskbar Jump List: a task that opens the on-screen display.</summary>
        public static void CreateJumpList()
        {
            // Without a readable install path, no Jump List is set.
            StringBuilder instPath = new StringBuilder(1024);
            if (!GetInstPath(instPath))
                return;
            System.Windows.Shell.JumpList jumpList = new System.Windows.Shell.JumpList();
            // The builder's text is concatenated with the executable name to form the task's path.
            jumpList.JumpItems.Add(new System.Windows.Shell.JumpTask { Title = "On-screen display", ApplicationPath = instPath + "\\CommOSD.exe" });
            // Attaches the list to Application.Current, so this must run inside a running WPF
            // application.
            System.Windows.Shell.JumpList.SetJumpList(System.Windows.Application.Current, jumpList);
        }

        // Devices
        public static bool IsCamera() { return IsFeatureSupport("Camera"); }
        /// <summary>
        /// These checks only ask whether a named feature is supported; they do not open any device.
        /// </summary>
        public static bool FindVirtualCameraDevice() { return IsFeatureSupport("VirtualCamera"); }
        public static bool IsBeamSupport() { return IsFeatureSupport("Beam"); }
        public static bool IsFortSupport() { return IsFeatureSupport("Fort"); }
    }
}
