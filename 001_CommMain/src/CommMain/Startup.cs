/*
 * Checks for the .NET 6 Windows desktop runtime, then branches on the command line. Any argument
 * runs at most the virtual camera install or uninstall dialog and exits; no argument starts the
 * WPF app. A named mutex allows one GUI instance. A second launch finds the first process by name
 * and executable path, restores and foregrounds its main window, and exits.
 */
using System;
using System.Threading;
using System.Diagnostics;
using CommLibs.Camera;
using CommLibs.Common;
using CommMain.Camera;
using CommMain.Othres;
using System.Runtime.CompilerServices;

namespace CommMain
{
    internal class Startup
    {
        private const int SW_RESTORE = 9;
        /// <summary>
        /// Also used as the name of the system-wide mutex that marks a running GUI instance.
        /// </summary>
        private static string strAppConstName = "Communications Utility Main GUI";
        private static Mutex mutexObject;

        [STAThread]
        public static void Main(string[] args)
        {
            // .NET Runtime 6 以上か確認する
            if (!CheckForDotNet.IsDotNetInstalled(DotNet.WindowsDesktopRuntime6,
                "CommMain"))
            {
                return;
            }

            // 引数がある場合はbatファイルから起動されている
            if (args != null && args.Length > 0)
            {
                // 仮想カメラインストール
                if (args[0].Equals("InstallVCam"))
                {
                    // No main window exists in this mode, so the install dialog gets null as its
                    // owner.
                    var dialog = new VirCamInst(null);
                    dialog.ShowDialog();
                }

                // 仮想カメラアンインストール
                if (args[0].Equals("UninstallVCam"))
                {
                    var dialog = new VirCamUnInst();
                    dialog.ShowDialog();
                }

                // Any argument ends the process here, including unrecognized ones, which show no
                // dialog.
                return;
            }

            // WPFアプリケーション起動処理
            WPFAppStart();
        }

        // コマンドラインから Commmain.exe を起動時にすべて立ち上がらないため、
        // JITを遅延させるためNoInlining 属性を使う
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WPFAppStart()
        {
            mutexObject = new Mutex(false, strAppConstName);

            // WaitOne with a zero timeout returns at once; true means this process now owns the
            // mutex and becomes the running instance.
            if (mutexObject.WaitOne(0, false))
            {
                var thisApp = new App();

                // 先にスプラッシュを表示する
                SplashWindow.ShowSplash();

                CamMute camMute = new();

                // カメラミュート状態を更新
                camMute.UpdateCamMuteStatus();

                // サポートレジストリエントリを初期化
                DllInvoke.InitializeSupportRegistryEntries();

                // win7以降はJumpListを起動する
                if (DllInvoke.IsWin7OrLater())
                {
                    DllInvoke.CreateJumpList();
                }

                thisApp.InitializeComponent();
                thisApp.Run();
                // Released only after Run returns, that is, when the application exits.
                mutexObject.ReleaseMutex();
            }
            else
            {
                var hWnd = GetPreviousProcess();
                if (hWnd != null && hWnd.MainWindowHandle != IntPtr.Zero)
                {
                    WakeupWindow(hWnd.MainWindowHandle);
                }
            }

            // Closed on both paths; a second instance never owned the mutex and only closes its
            // handle.
            mutexObject.Close();
        }

        public static void WakeupWindow(IntPtr hWnd)
        {
            // IsIconic checks for a minimized window, which is restored with SW_RESTORE before it
            // is brought to the front.
            if (DllInvoke.IsIconic(hWnd))
            {
                DllInvoke.ShowWindowAsync(hWnd, SW_RESTORE);
            }

            DllInvoke.SetForegroundWindow(hWnd);
        }

        // 自プロセスと同名・同一パスの別プロセスのインスタンスを返す
        public static Process? GetPreviousProcess()
        {
            var currentProcess = Process.GetCurrentProcess();
            var allProcesses = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (var checkProcess in allProcesses)
            {
                // If both executable paths are null, the search stops and reports no previous
                // instance.
                if (checkProcess.MainModule.FileName == null &&
                    currentProcess.MainModule.FileName == null)
                {
                    return null;
                }

                // A process matches only with a different Id and the same executable path compared
                // case-insensitively, so a same-named program elsewhere is not woken.
                if (checkProcess.Id != currentProcess.Id &&
                    string.Compare(checkProcess.MainModule.FileName,
                    currentProcess.MainModule.FileName, true) == 0)
                {
                    return checkProcess;
                }
            }

            return null;
        }
    }
}
