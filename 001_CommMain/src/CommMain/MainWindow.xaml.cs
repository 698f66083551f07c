/*
 * Main window with a custom frame and three tabs (video, audio, options) whose controls are built
 * on demand. The constructor initializes the camera and its shared memory and hides tabs that have
 * nothing to show. Window_Loaded hooks the Win32 message procedure and builds the audio tab in the
 * background. While the window is inactive, a 100 ms DispatcherTimer fades in an overlay;
 * reactivation or the mouse coming back hides it and calls Initialize on the selected tab.
 * WM_GETMINMAXINFO is handled so maximizing stays within the working area of the monitor under the
 * window's center.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using CommLibs.Camera;
using CommLibs.Common;
using System.Timers;
using System.Windows.Interop;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Media;
using CommLibs.Options;
using CommMain.Othres;
using CommMain.Audio;
using CommMain.Options;

namespace CommMain
{
    public partial class MainWindow
    {
        /// <summary>
        /// Ticks every 100 ms; each tick adds 0.01 opacity to the overlay until it reaches 0.2.
        /// </summary>
        private readonly DispatcherTimer deactivateTimer;
        private AudioTab2? audioTab;
        private OptionsTab? optionsTab;
        /// <summary>
        /// Public so other controls can read it; false if either camera init or shared memory
        /// creation fails.
        /// </summary>
        public readonly bool isCamera;
        public readonly bool isVRCommand;
        private CommMain.Camera.CamTab2? camTab2;

        public MainWindow()
        {
            deactivateTimer = new DispatcherTimer();

            InitializeComponent();

            // DispatcherTimer を初期化
            deactivateTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            deactivateTimer.Tick += new EventHandler(OnDeactivateTimer);

            // カメラ初期化処理
            isCamera = CamBitmap.GetIns().Init();
            if (isCamera)
            {
                // 共有メモリを作成
                if (CamBitmap.GetIns().CreateMemory() == false)
                {
                    // A camera without shared memory counts as no camera, so the video tab is
                    // hidden and the camera is not stopped on closing.
                    isCamera = false;
                }
            }

            // カメラが未接続の場合は video タブを非表示にし、audio タブを表示
            if (!isCamera)
            {
                CamTab.Visibility = Visibility.Hidden;
                // Selecting audio here makes the window open on the audio tab instead of the
                // hidden video tab.
                AudioTab.IsSelected = true;
            }

            // Optionタブ表示判定
            ISupport[] supports = { new FnKey(), new CommLibs.Options.PopUp(),
                new CommLibs.Options.TrayIcon() };

            // The Options tab is hidden only when none of the three options is supported; any one
            // supported keeps it shown.
            if (!supports[0].IsSupport())
            {
                if (!supports[1].IsSupport())
                {
                    if (!supports[2].IsSupport())
                    {
                        OptionTab.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ウィンドウ生成後に取得するとウィンドウハンドルがnullのためここで取得
            var hWnd = new WindowInteropHelper(this).Handle;
            var hWndSource = HwndSource.FromHwnd(hWnd);

            // Without an HwndSource the hook cannot be installed, so the window closes instead of
            // running without max-size handling and the WM_HOTREGIST refresh.
            if (hWndSource != null)
            {
                // WindowProc関数を登録
                hWndSource.AddHook(new HwndSourceHook(MessageProc));

                // BackgroundWorkerを非同期で処理する
                var worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(this.BackgroundWorker_DoWork);
                worker.RunWorkerAsync();
                return;
            }

            // WindowProcの登録に失敗した場合はプログラムを終了
            Close();
        }

        // audioタブをバックグラウンドで初期インスタンス化する
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // audioタブが未生成の場合、生成する
            if (audioTab == null)
            {
                // Invoke blocks the worker until the UI thread is idle and has created the audio
                // tab there, unless a selection of the tab created it first.
                AudioTab.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                    new Action(() =>
                    {
                        audioTab ??= new AudioTab2();
                        AudioTab.Content = audioTab;
                    }));
            }
        }

        // タブ切り替え処理
        // XAML上に各タブのソースは起動の都度読み込まれて時間を要するため
        // 各タブのパネルが選択されたとき、ContentプロパティにuserControlを
        // 割り当てるように変更した
        private void Tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Video タブ選択時
            if (Tab.SelectedIndex == 0)
            {
                // Each tab's control is built on first selection and then reused, so later
                // selections keep its state; index 0 is treated as video, 1 as audio and 2 as
                // options.
                if (camTab2 == null)
                {
                    camTab2 = new CommMain.Camera.CamTab2(this);
                    CamTab.Content = camTab2;
                }
            }

            // Audio タブ選択時
            else if (Tab.SelectedIndex == 1)
            {
                if (audioTab == null)
                {
                    audioTab = new AudioTab2();
                    AudioTab.Content = audioTab;
                }
            }

            // Options タブ選択時
            else if (Tab.SelectedIndex == 2)
            {
                if (optionsTab == null)
                {
                    optionsTab = new OptionsTab();
                    OptionTab.Content = optionsTab;
                }
            }
        }

        private void MainFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isCamera)
            {
                // Only a camera that initialized and got shared memory is stopped.
                CamBitmap.GetIns().StopCamera();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void FotterCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // ヘッダーをクリック
        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ウィンドウを移動
            try
            {
                // DragMove throws InvalidOperationException when the left mouse button is not
                // down, which is why a failure is swallowed.
                DragMove();
            }
            catch
            {
                // DragMoveに失敗した場合は何もしない
            }
        }

        // ヘッダーをダブルクリック
        private void Header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WindowMaximize();
        }

        private void MainFrame_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // フォーカスが乗っている場合はDeActive化なし
            if (IsActive)
            {
                // The overlay matters only while the window is inactive, so an active window
                // ignores mouse leave.
                return;
            }

            StartDeactivateTimer();
        }

        private void MainFrame_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // フォーカスが乗っている場合はDeActive化なし
            if (IsActive)
            {
                return;
            }

            StopDeactivateTimer();
        }

        private void ShowHelp()
        {
            // The help path is the install path plus a file name. With language EN it is the
            // install path followed by \CU_EN.htm. CU_STRINGS.htm is used only when the language
            // lookup fails, not when the language file is missing. If the install path cannot be
            // read or the file does not exist, nothing opens.
            var instLang = new StringBuilder(1024);
            var instPath = new StringBuilder(1024);
            string fname;

            // INIレジストリから言語コードを取得する
            if (DllInvoke.GetIniKeyString(instLang))
            {
                fname = "\\CU_" + instLang + ".htm";
            }
            else
            {
                fname = "\\CU_STRINGS.htm";
            }

            if (DllInvoke.GetInstPath(instPath))
            {
                var sfname = instPath + fname;
                if (File.Exists(sfname))
                {
                    Process.Start(new ProcessStartInfo(sfname) { UseShellExecute = true });
                }
            }
        }

        private void MainFrame_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                ShowHelp();
            }
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MaxButton_Click(object sender, RoutedEventArgs e)
        {
            WindowMaximize();
        }

        private void WindowMaximize()
        {
            // The button style is swapped to show the opposite action: restore while maximized,
            // maximize otherwise.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                MaxButton.Style = (Style)FindResource("Button WindowControl Maximize");
            }
            else
            {
                WindowState = WindowState.Maximized;
                MaxButton.Style = (Style)FindResource("Button WindowControl Restore");
            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            var nlsdata = new NlsData();
            var contextMenu = HelpButton.ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.IsOpen = true;
            }
            else
            {
                HelpButton.IsEnabled = false;
            }

            // The headers are set from NlsData on each click, after the menu opens, and even when
            // there is no menu and the button was just disabled.
            ContextMenuHelpText.Header = nlsdata["IDS_HELP"];
            ContextMenuAboutText.Header = nlsdata["IDS_VERSIONA"];
        }

        private void HelpButtonContextMemu_Click(object sender, RoutedEventArgs e)
        {
            // Both menu items share this handler, so the clicked item is told apart by e.Source.
            if (e.Source == ContextMenuHelpText)
            {
                ShowHelp();
            }

            if (e.Source == ContextMenuAboutText)
            {
                var dlg = new AboutScreen { Owner = this };
                dlg.ShowDialog();
            }
        }

        private void MainFrame_Activated(object sender, EventArgs e)
        {
            // Window.Activatedがトリガーとなるイベントハンドラ
            FrameOutline.BorderBrush = (Brush)FindResource("AlmostCyanBrush");
            InnerFrameOutline.BorderBrush = (Brush)FindResource("LightGrayBrush");

            // スプラッシュウインドウが起動している場合は閉じる
            if (SplashWindow.About != null)
            {
                // The splash screen shown before Run is closed on activation if it is still open.
                SplashWindow.CloseSplash();
            }

            StopDeactivateTimer();
        }

        private void MainFrame_Deactivated(object sender, EventArgs e)
        {
            // Window.Deactivatedがトリガーとなるイベントハンドラ
            FrameOutline.BorderBrush = (Brush)FindResource("SilverBrush");
            InnerFrameOutline.BorderBrush = (Brush)FindResource("DkGrayBrush");

            StartDeactivateTimer();
        }

        private void StopDeactivateTimer()
        {
            // Resetting opacity to 0 and hiding both overlay elements undoes any fade in progress.
            DeactiveInnerFrame.Opacity = 0.0;
            DeactiveIconback.Opacity = 0.0;

            DeactiveIconback.Visibility = Visibility.Hidden;
            DeactiveInnerFrame.Visibility = Visibility.Hidden;

            deactivateTimer.Stop();

            // The null-forgiving operator expects the selected tab's control to exist already,
            // created by Tab_SelectionChanged or, for audio, by the background worker.
            if (Tab.SelectedIndex == 0)
            {
                camTab2!.Initialize();
            }
            else if (Tab.SelectedIndex == 1)
            {
                audioTab!.Initialize();
            }
            else if (Tab.SelectedIndex == 2)
            {
                optionsTab!.Initialize();
            }
        }

        private void StartDeactivateTimer()
        {
            // The fade always restarts from 0, so a repeated deactivation does not resume from a
            // half-faded overlay.
            DeactiveInnerFrame.Opacity = 0.0;
            DeactiveIconback.Opacity = 0.0;

            DeactiveInnerFrame.Visibility = Visibility.Visible;
            DeactiveIconback.Visibility = Visibility.Visible;

            deactivateTimer.Start();
        }

        private void OnDeactivateTimer(Object sender, EventArgs e)
        {
            DeactiveInnerFrame.Opacity += 0.01;
            DeactiveIconback.Opacity += 0.01;
            // Starting at 0 and adding 0.01 per 100 ms tick, the overlay reaches 0.2 after about
            // 20 ticks, roughly two seconds; floating-point rounding can add one more tick.
            if (DeactiveInnerFrame.Opacity >= 0.2)
            {
                deactivateTimer.Stop();
            }
        }

        // 可変サイズ対応
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct MINMAXINFO
        {
            public POINTAPI ptReserved;
            public POINTAPI ptMaxSize;
            public POINTAPI ptMaxPosition;
            public POINTAPI ptMinTrackSize;
            public POINTAPI ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINTAPI
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// 0x0024 is the Win32 WM_GETMINMAXINFO message; 0x8001 lies in the application-defined
        /// WM_APP range.
        /// </summary>
        const Int32 WM_GETMINMAXINFO = 0x0024;
        const Int32 WM_HOTREGIST = 0x8001;

        // WindowProc
        private IntPtr MessageProc(IntPtr hwnd, Int32 msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    return OnGetMinMaxInfo(hwnd, wParam, lParam);
                case WM_HOTREGIST:
                    // WM_HOTREGIST refreshes the video tab only while it is selected; either way
                    // the hook returns zero.
                    if (Tab.SelectedIndex == 0)
                    {
                        camTab2!.Initialize();
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        private IntPtr OnGetMinMaxInfo(IntPtr hwnd, IntPtr wParam, IntPtr lParam)
        {
            // The struct is copied out of lParam, edited, and copied back with StructureToPtr;
            // edits to the copy alone would never reach Windows.
            var mmiStruct = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO))!;

            // ウィンドウ中心があるディスプレイの作業領域を取得
            var point = new System.Windows.Point(Width / 2.0, Height / 2.0);
            // Half of Width and Height gives the window center in its own coordinates.
            // PointToScreen turns that into screen pixels, so the monitor holding the center is
            // the one whose working area is used.
            var screenPoint = PointToScreen(point);
            var ptPoint = new System.Drawing.Point((int)screenPoint.X, (int)screenPoint.Y);
            var wa = System.Windows.Forms.Screen.GetWorkingArea(ptPoint);

            // 最大化サイズを作業領域のサイズに設定
            mmiStruct.ptMaxSize.x = wa.Width;     // 横幅
            // For a working area of 1920 x 1040, the maximized window becomes 1920 x 1040 and
            // stays out of the area outside the working area, such as the taskbar.
            mmiStruct.ptMaxSize.y = wa.Height;    // 縦幅

            // 最大化ウィンドウ左上位置を固定値（スクリーン作業領域原点0）に設定
            mmiStruct.ptMaxPosition.x = 0;
            mmiStruct.ptMaxPosition.y = 0;

            // 最大トラックサイズを作業領域のサイズに設定
            mmiStruct.ptMaxTrackSize.x = wa.Width;                  // 横幅
            // Capping the maximum track size keeps drag-resizing from making the window larger
            // than that working area.
            mmiStruct.ptMaxTrackSize.y = wa.Height;                 // 縦幅

            Marshal.StructureToPtr(mmiStruct, lParam, false);

            return IntPtr.Zero;
        }
    }
}
