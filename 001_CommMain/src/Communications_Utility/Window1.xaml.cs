using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Threading;
using System.Windows.Interop;


using Communications_Utility;

using System.Windows.Markup;
using CommImportLibrary;
using System.Xml.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using CommImportLibrary.DotNetCrash;
using System.Xml.XPath;

namespace Communications_Utility
{
    public partial class Window1
    {
        DispatcherTimer deactivateTimer = new DispatcherTimer();
        const uint S_OK = 0;
        const uint THINK_CLASSIC = 0x0;  
        const uint THINK_EDGE = 0x1;  
        const uint THINK_CENTER = 0x2;  
        private const string TPFN6_EXE = "\\TPFNF6.exe";
        public const double OPACITY_DEACTIVATE_MAX = 0.2;

        public const int WM_GETMINMAXINFO = 0x0024;
        public const int WM_DISPLAYCHANGE = 0x007E;
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_RESTORE = 0xF120;

        public const int WM_CAMMUTE = 0x8001;

        TabCameraSettings tabCamera;
        TabAudioSettings tabAudio;

        public Window1()
        {
            InitializeComponent();

            tabCamera = new TabCameraSettings(this);
            tabAudio = new TabAudioSettings();

            // Opens up all necessary interfaces and removes
            // the camera tab when they are not available
            NoTabCamera();

            deactivateTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            deactivateTimer.Tick += new EventHandler(OnDeactivateTimer);
        }

        private void TabCameraSettings_Loaded(object sender, RoutedEventArgs e)
        {
            FrameCameraSettingsTab.Navigate(tabCamera);
        }

        private void TabAudioSettings_Loaded(object sender, RoutedEventArgs e)
        {
            FrameAudioSettingsTab.Navigate(tabAudio);
        }

        private void NoTabCamera()
        {
            uint dwRes = CommDllClass.Initialize(IntPtr.Zero);

            if (dwRes != S_OK)
            {
                MainTabControl.Items.Remove(this.TabCameraSettings);

                Thickness tp = new Thickness(0.0, 0.0, 0.0, 0.0);
                this.TabAudioSettings.Margin = tp;

            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            HelpButton.ContextMenu.IsOpen = true;
        }

        private void HelpButtonContextMemu_Click(object sender, RoutedEventArgs e)
        {
            if (e.Source == this.ContextMenuHelpText)
            {
                Window window = new Help() { Owner = this };
                ((Help)window).ShowHelp();
            }

            if (e.Source == this.ContextMenuAboutText)
            {
                Window window = new AboutScreen() { Owner = this };
                window.ShowDialog();
            }
        }

        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch //catch exception to ignore <Left Mouse Down> event                
            {
            }
        }

        private void Header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WindowMaximize();
        }

        private void MainFrame_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.IsActive)
            {
                return;
            }

            StartDeactivateTimer();
        }

        private void MainFrame_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.IsActive)
            {
                return;
            }

            StopDeactivateTimer();
        }

        private void MainFrame_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {          
            if (e.Key == Key.F1)
            {
                Window window = new Help() { Owner = this };
                ((Help)window).ShowHelp();
            }

        }

        private void MainFrame_Activated(object sender, EventArgs e)//are you active?
        {
            FrameOutline.BorderBrush = (Brush)this.FindResource("AlmostCyanBrush");
            InnerFrameOutline.BorderBrush = (Brush)this.FindResource("LightGrayBrush");

            if (SplashWindow.About != null)// the main window is active, so the splash screen can be closed
            {
                SplashWindow.CloseSplash();
            }

            StopDeactivateTimer();
        }

        private void MainFrame_Deactivated(object sender, EventArgs e)//are you active
        {
            FrameOutline.BorderBrush = (Brush)this.FindResource("SilverBrush");
            InnerFrameOutline.BorderBrush = (Brush)this.FindResource("DkGrayBrush");

            StartDeactivateTimer();
        }

        private void StopDeactivateTimer()
        {
            DeactiveInnerFrame.Opacity = 0;
            DeactiveIconback.Opacity = 0;
            DeactiveIconback.Visibility = Visibility.Hidden;
            DeactiveInnerFrame.Visibility = Visibility.Hidden;
            deactivateTimer.Stop();

            tabAudio.RedrawUI(); // try to fix broken progress bar
        }

        private void StartDeactivateTimer()
        {
            DeactiveInnerFrame.Opacity = 0;
            DeactiveIconback.Opacity = 0;
            DeactiveInnerFrame.Visibility = Visibility.Visible;
            DeactiveIconback.Visibility = Visibility.Visible;                   
            deactivateTimer.Start();
        }

        private void OnDeactivateTimer(Object sender, EventArgs e)
        {
            DeactiveInnerFrame.Opacity += 0.01;
            DeactiveIconback.Opacity += 0.01;

            if (DeactiveInnerFrame.Opacity >= OPACITY_DEACTIVATE_MAX)
            {
                deactivateTimer.Stop();
            }
        }

        //Hook user32.dll message
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(hwnd).AddHook(new HwndSourceHook(MessageProc));
        }

        private IntPtr MessageProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    return OnGetMinMaxInfo(wParam, lParam);

                case WM_CAMMUTE:
                    tabCamera.SetShowHideButtonFromHotkey();
                    break;
            }

            return System.IntPtr.Zero;
        }

        //maximin size const
        private IntPtr OnGetMinMaxInfo(IntPtr wParam, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            Point screen_ratio = new Point(this.Width / 2, this.Height / 2);
            Point screen = PointToScreen(screen_ratio);
            System.Drawing.Point screen_point = new System.Drawing.Point((int)screen.X, (int)screen.Y);
            System.Drawing.Rectangle wa = Screen.GetWorkingArea(screen_point);
            // The maximized position is relative to the monitor's own origin.
            System.Drawing.Rectangle monitor = Screen.GetBounds(screen_point);

            mmi.ptMaxSize.x = wa.Width;
            mmi.ptMaxSize.y = wa.Height;
            mmi.ptMaxPosition.x = wa.X - monitor.X;
            mmi.ptMaxPosition.y = wa.Y - monitor.Y;

            Marshal.StructureToPtr(mmi, lParam, false);//put the struct back into class

            return System.IntPtr.Zero;
        }


        private void MainFrame_Closed(object sender, EventArgs e)
        {
            CommDllClass.CloseInterfaces();
        }


        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void FotterCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void MaxButton_Click(object sender, RoutedEventArgs e)
        {
            WindowMaximize();
        }

        private void WindowMaximize()
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                MaxButton.Style = (Style)this.FindResource("Button WindowControl Maximize");
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                MaxButton.Style = (Style)this.FindResource("Button WindowControl Restore");
            }
        }

        /// <summary>
        /// Shows the Fn+F6 or the Fn+F5 settings button, depending on the machine type stored in the registry.
        /// </summary>
        private void FnF6SettingBtn_Loaded(object sender, RoutedEventArgs e)
        {
            UIntPtr hiveMachine = (UIntPtr)0x80000002u; // HKEY_LOCAL_MACHINE
            uint machineType = THINK_CLASSIC;
            bool Result = CommDllClass.GetRegistryDWORD(hiveMachine, "SOFTWARE\\Evritra\\COMMUTIL", "MachineType", ref machineType);
            if (!Result)
            {
                FnF6SettingButton.Visibility = Visibility.Collapsed;
                FnF5SettingButton.Visibility = Visibility.Collapsed;
                return;
            }
            
            // Classic shows the Fn+F6 setting, Edge shows the Fn+F5 setting,
            // any other machine type hides both
            if (machineType == THINK_CLASSIC) // Classic
            {
                FnF6SettingButton.Visibility = Visibility.Visible;
                FnF5SettingButton.Visibility = Visibility.Collapsed;
            }
            else if (machineType == THINK_EDGE) // Edge
            {
                FnF6SettingButton.Visibility = Visibility.Collapsed;
                FnF5SettingButton.Visibility = Visibility.Visible;
            }
            else
            {
                FnF6SettingButton.Visibility = Visibility.Collapsed;
                FnF5SettingButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Open "TPFNF6.exe" execute file, in settings: /SELECT, Go to Camera Settings, Click Fn + F6.
        /// </summary>
        private void ExecuteTPFNF6()
        {
            if ((FnF6SettingButton.Visibility == Visibility.Collapsed) && (FnF5SettingButton.Visibility == Visibility.Collapsed))
            {
                return;
            }

            //read machine type
            UIntPtr hiveMachine = (UIntPtr)0x80000002u; // HKEY_LOCAL_MACHINE
            uint machineType = THINK_CLASSIC;
            bool Result = CommDllClass.GetRegistryDWORD(hiveMachine, "SOFTWARE\\Evritra\\COMMUTIL", "MachineType", ref machineType);
            if (!Result)
            {
                return;
            }

            if ((machineType == THINK_CLASSIC) || (machineType == THINK_EDGE))
            {
                try
                {
                    string szCommPath = CommGetFilePathClass.SetFilePath();
                    szCommPath += TPFN6_EXE;

                    System.Diagnostics.ProcessStartInfo tp = new System.Diagnostics.ProcessStartInfo();
                    tp.FileName = szCommPath;
                    tp.CreateNoWindow = true;
                    tp.Arguments = " " + "/SELECT";
                    System.Diagnostics.Process g_UltraProcess = Process.Start(tp);
                    g_UltraProcess.WaitForExit();
                    g_UltraProcess.Close();
                }
                catch (Exception)
                {
                    // Client do not install UltraNavigation
                    FnF6SettingButton.Visibility = Visibility.Collapsed;
                    FnF5SettingButton.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                FnF6SettingButton.Visibility = Visibility.Collapsed;
                FnF5SettingButton.Visibility = Visibility.Collapsed;
            }
        }

        private void fnF6settingBtn_Click(object sender, RoutedEventArgs e)
        {
            ExecuteTPFNF6();
        }

        private void fnF5settingBtn_Click(object sender, RoutedEventArgs e)
        {
            ExecuteTPFNF6();
        }
        #region Private define

        public void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                                        new DispatcherOperationCallback(ExitFrames), frame);

            Dispatcher.PushFrame(frame);
            // if application process window event(like message),  Dispatcher.PushFrame(frame)  will make current thread not block. 
            //so need add a Dispatcher.BeginInvoke to solve it.
        }

        public object ExitFrames(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            System.Uri resourceLocater = new System.Uri("/CommMain;component/window1.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\Window1.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }

        #endregion   //private define
    }
}
