/*
 * Starts the WPF app only if the required .NET version is present and no other instance holds the
 * named mutex. The first instance shows the About splash and runs the App until it exits, then
 * releases the mutex; Window1 closes the splash once it becomes active. A second instance instead
 * finds an earlier process with the same executable path, then restores and focuses its main
 * window.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Threading;

using CommImportLibrary.DotNetCrash;

namespace Communications_Utility
{
    class Startup
    {
        private const int SW_RESTORE = 9;
        /// <summary>
        /// This is the machine-wide mutex name, and every instance must use the same string for the
        /// single-instance check to work.
        /// </summary>
        private static string strAppConstName = "Communications Utility Main GUI";
        static Mutex mutexObject;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [STAThread]
        public static void Main()
        {
            // Make sure we have the supported .NET version installed
            // Expecting .NET 4.6 
            // From here: https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed
            // Release value will be: 393295
            if (CheckForDotNet.IsDotNetInstalled(DotNet.v46, "Communications Utility"))
            {
                WPFAppStart();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WPFAppStart()
        {
            mutexObject = new Mutex(false, strAppConstName);

            // A zero timeout tests ownership without waiting, and true means this process now owns
            // the mutex.
            if (mutexObject.WaitOne(0, false) == true)
            {
                App app = new App();
                SplashWindow.ShowSplash();
                app.InitializeComponent();
                app.Run();

                // Run returns only when the app shuts down, so the mutex stays held for the whole
                // session.
                mutexObject.ReleaseMutex();
            }
            else
            {
                Process hProcess = GetPreviousProcess();

                // A zero handle means the earlier process has no main window to bring forward, so
                // nothing is done.
                if (hProcess != null && hProcess.MainWindowHandle != (IntPtr)0)
                {
                    WakeupWindow(hProcess.MainWindowHandle);
                }
            }

            mutexObject.Close();
        }
        public static void WakeupWindow(IntPtr hWnd)
        {
            if (Startup.IsIconic(hWnd))
            {
                Startup.ShowWindowAsync(hWnd, Startup.SW_RESTORE);
            }
            Startup.SetForegroundWindow(hWnd);
        }

        public static Process GetPreviousProcess()
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] hProcess = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (Process runningProcess in hProcess)
            {
                if (runningProcess.Id != currentProcess.Id)
                {

                    // Matching by name alone could pick up other programs, so the case-insensitive
                    // full-path compare keeps only copies of this same executable.
                    if (String.Compare(runningProcess.MainModule.FileName,
                      currentProcess.MainModule.FileName, true) == 0)
                    {
                        return runningProcess;
                    }
                }
            }
            return null;
        }
    }
}
