/*
 * Entry point that, after confirming .NET 4 is installed, runs in one of two modes: with a
 * command-line argument it renders a localized overlay bitmap and exits, otherwise it starts the
 * WPF app as a single instance. A named mutex decides which process runs the UI. A later process
 * instead finds the running one by executable path and brings its main window forward.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using CommLibs.Common;
using NSTrayCtrlNotify.Properties;
using System.Threading;
using Microsoft.Win32;
using System.Drawing;
using System.IO;

//
// Summary  : [DM-01672] Tray Control notification popup window
//
namespace NSTrayCtrlNotify
{
    internal static class Globals
    {
        public static bool notifierVisible = false;
        /// <summary>
        /// 0x80000001 is the Win32 value of the predefined HKEY_CURRENT_USER handle.
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }

    class Startup
    {
        private const int SW_RESTORE = 9;
        /// <summary>
        /// Also serves as the mutex name, so every instance must use the same string; without a
        /// Global\ prefix the mutex is scoped to the user's session.
        /// </summary>
        private static String strAppConstName = "Communications Utility Tray Control Notification";

        //to ensure single instance
        private static Mutex mutexObject;

        [STAThread]
        public static void Main(string[] args)
        {
            if (CheckForDotNet.IsDotNetInstalled(DotNet.v4, "Communications Utility"))
            {
                // Any argument at all selects bitmap mode and suppresses the UI, even one that
                // CreateBgciuBMP does not act on.
                if (args != null && args.Length > 0)
                {
                    CreateBgciuBMP(args[0]);
                    return;
                }
                WPFAppStart();
            }
        }

        //Make sure nothing could be inlined so that, MainWindow will not be load when call Main (WPF)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WPFAppStart()
        {
            mutexObject = new Mutex(false, strAppConstName);

            // A zero timeout tests the mutex without blocking, and the mutex is held through the
            // whole Run and released only after the app exits.
            if (mutexObject.WaitOne(0, false))
            {
                App application = new App();
                application.InitializeComponent();
                application.Run();
                mutexObject.ReleaseMutex();
            }
            else
            {
                //for wakeup
                Process other = GetPreviousProcess();
                if (other != null)
                {
                    // If the other process has no main window handle, nothing is restored and this
                    // instance simply exits.
                    IntPtr otherHWnd = other.MainWindowHandle;
                    if (otherHWnd != IntPtr.Zero)
                    {
                        WakeupWindow(otherHWnd);
                    }
                }
            }

            //close mutex 
            mutexObject.Close();
        }
        /// <summary>
        /// A minimised window is restored first, because bringing it to the foreground does not by
        /// itself un-minimise it.
        /// </summary>
        public static void WakeupWindow(IntPtr hWnd)
        {
            if (DllInvoke.IsIconic(hWnd))
            {
                DllInvoke.ShowWindowAsync(hWnd, SW_RESTORE);
            }
            DllInvoke.SetForegroundWindow(hWnd);
        }

        public static Process GetPreviousProcess()
        {
            Process current = Process.GetCurrentProcess();
            // Only processes with the same name are considered, and a match also needs the same
            // executable path, compared case-insensitively, so a copy installed elsewhere is not
            // treated as the running instance.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            foreach (Process process in processes)
            {
                if (process.Id != current.Id)
                {
                    try
                    {
                        // When neither path can be read, the search stops with null and does not
                        // check the remaining processes.
                        if (process.MainModule.FileName == null && current.MainModule.FileName == null)
                        {
                            return null;
                        }
                        if (System.String.Compare(process.MainModule.FileName, current.MainModule.FileName, true) == 0)
                        {
                            return process;
                        }
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // Another user's or session's process: its module cannot be read, and it
                        // is not this session's instance.
                    }
                }
            }
            return null;
        }

        //generate bgciu.bmp for CIU overlay
        private static void CreateBgciuBMP(String args0)
        {
            //Get the Path of CommUtil
            StringBuilder instPath = new StringBuilder(1024);
            // The bitmap is made only for the OVERLAY_NLS argument and only when the install
            // folder, read into a 1024-character buffer, exists.
            if (args0.Equals("OVERLAY_NLS") && DllInvoke.GetInstPath(instPath) && Directory.Exists(instPath.ToString()))
            {
                try
                {
                    // Any exception in this block is swallowed, so a failed render leaves no file
                    // and reports no error.
                    NlsData nlsData = new NlsData();
                    String pText = nlsData["IDS_INUSE2"];

                    //set reg CIU path
                    String tempPath = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User);
                    // The registry value pointing at TEMP\bgciu.bmp is written before bg.bmp is
                    // checked, so it is set even when no bitmap is produced.
                    Registry.SetValue(@"HKEY_CURRENT_USER\Software\EVRITRA\COMMUTIL\TrayCtrlNotify", "CiuFile", (tempPath + "\\bgciu.bmp"));

                    if (File.Exists(instPath.ToString() + "\\bg.bmp"))
                    {
                        Bitmap rawBmp = new Bitmap(instPath.ToString() + "\\bg.bmp");
                        Graphics graphBmp = Graphics.FromImage(rawBmp);
                        StringFormat stringFormat = new StringFormat();
                        stringFormat.Alignment = StringAlignment.Center;
                        stringFormat.LineAlignment = StringAlignment.Center;
                        // Text is centred in a fixed 640 by 480 area anchored at the top-left, so
                        // on a bg.bmp of that size it lands at (320, 240), the image's middle; on
                        // other sizes it is off-centre or clipped.
                        graphBmp.DrawString(pText, new Font("Tahoma", 20), Brushes.White, new RectangleF(0, 0, 640, 480), stringFormat);
                        rawBmp.Save(tempPath + "\\bgciu.bmp");
                        if (graphBmp != null)
                        {
                            graphBmp.Dispose();
                            graphBmp = null;
                        }
                        if (rawBmp != null)
                        {
                            rawBmp.Dispose();
                            rawBmp = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
