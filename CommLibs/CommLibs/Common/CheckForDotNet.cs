/*
 * Tells whether the .NET Framework 4 or the 6.x Windows Desktop Runtime is installed, by checking
 * the registry entries that their installers write. When the runtime is missing and the session is
 * interactive, it shows an error box that names the program. IsInstalled does the registry check,
 * and ShowMissing shows the message.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace CommLibs.Common
{
    public enum DotNet
    {
        v4,
        WindowsDesktopRuntime6,
    }

    /// <summary>Checks that the runtime a program needs is installed, as Microsoft documents it in the registry.</summary>
    public static class CheckForDotNet
    {
        public static bool IsDotNetInstalled(DotNet version, string appName)
        {
            if (IsInstalled(version))
                return true;
            // In a non-interactive session, for example a service, the method returns false
            // without any dialog.
            if (Environment.UserInteractive)
                ShowMissing(version, appName);
            return false;
        }

        private static bool IsInstalled(DotNet version)
        {
            // The Install value must be the DWORD 1; a missing key or value gives null, which does
            // not equal 1.
            if (version == DotNet.v4)
                return Equals(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Install", null), 1);
            // The .NET installers list each installed runtime version as a value of this key, in
            // the 32-bit view of the registry.
            string arch = RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey key = machine.OpenSubKey(@"SOFTWARE\dotnet\Setup\InstalledVersions\" + arch + @"\sharedfx\Microsoft.WindowsDesktop.App"))
            {
                // Any value name that starts with "6." counts, so 6.0.x and 6.0.y both qualify;
                // when the key is absent, the result is false.
                if (key != null)
                    foreach (string name in key.GetValueNames())
                        if (name.StartsWith("6."))
                            return true;
            }
            return false;
        }

        /// <summary>
        /// Keeping this method out of line keeps the message box types out of IsDotNetInstalled, so
        /// their assembly is loaded only when the message is shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowMissing(DotNet version, string appName)
        {
            string runtime = version == DotNet.v4 ? ".NET Framework 4" : ".NET Desktop Runtime 6";
            System.Windows.MessageBox.Show(appName + " needs " + runtime + ". Please install it and start " + appName + " again.",
                appName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }
}
