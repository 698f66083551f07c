/*
 * Hosts an off-screen WPF window whose job is to own the slide-in notifier and drive its lifetime.
 * The constructor creates and shows the notifier, then queues Notify on the dispatcher so it runs
 * after construction finishes. Once loaded, a window hook listens for an application-defined
 * message and re-shows a hidden notifier, but only when the tray notify state reads zero. When the
 * notifier reports hidden, both windows close and the application shuts down.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using CommLibs.Audio.Driver;
using System.Windows.Controls;
using CommLibs.Common;
using NSTrayCtrlNotify.Properties;

namespace NSTrayCtrlNotify
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in the constructor before InitializeComponent, so every later handler can use it
        /// without a null check.
        /// </summary>
        private NotifierWindow slideNotifyWnd;
        private readonly FarBeam farBeam = new FarBeam();
        /// <summary>
        /// 0x8000 is WM_APP, so this is WM_APP + 10, a message that another process must post to
        /// this window's handle.
        /// </summary>
        public const int WM_NOTIFY = 0x8000 + 10;
        private const uint CAMERA_MUTE_OFF = 0x00000000;
        private const uint CAMERA_MUTE_ON = 0x00000001;
        private const uint IS_CAMERA_MUTE = (1 << 0);
        private const uint S_OK = 0x00000000;

        #region Construction, start, stop, and show
        public MainWindow()
        {			
            // Writes 1 to the tray notify state at startup, while MessageProc re-shows the
            // notifier only when that state reads 0.
            DllInvoke.SetTrayNotifyState(1);
            slideNotifyWnd = new NotifierWindow();            
            slideNotifyWnd.HiddenEvent += NotifierIsHidden;
            InitializeComponent();
            slideNotifyWnd.Show();
            System.Drawing.Rectangle bounds = System.Windows.Forms.SystemInformation.VirtualScreen;
            // Example: with the virtual screen's left edge at 0 and Width 300, Left becomes -600,
            // which parks the window past every monitor so it has a handle for messages but is not
            // seen.
            Left = bounds.Left - Width * 2;
            //make sure notifier, width, height are set during the window construction
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ShowNotifierHandler(ShowNotifier));
        }

        private void ShowNotifier()
        {
            slideNotifyWnd.Notify();
        }

        // Expose the notifier, as we can perform some configuration with it if we want to
        public NotifierWindow TaskbarNotifier
        {
            get { return slideNotifyWnd; }
        }
        private void MainWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // The handle exists only once the window is loaded, so the hook is attached here and
            // not in the constructor.
            IntPtr pHandle = new WindowInteropHelper(this).Handle;
            HwndSource src = HwndSource.FromHwnd(pHandle);
            if (src != null)
                src.AddHook(MessageProc);
        }

        private delegate void ShowNotifierHandler();

        private IntPtr MessageProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            uint getstatus = 0;

            switch (msg)
            {
                case WM_NOTIFY:
                    DllInvoke.GetTrayNotifyState(ref getstatus);
                    if (0 == getstatus)
                    {
                        // A WM_NOTIFY that arrives while the popup is in any state other than
                        // Hidden is ignored, so a visible popup is not restarted.
                        if (slideNotifyWnd.GetCurrentDisplayState() == NSCUTaskbarNotifier.TaskbarNotifier.DisplayStates.Hidden )
                            slideNotifyWnd.Notify();
                            
                    }
                    break;
                default:
                    break;
            }


            // Returning zero without setting handled lets the message go on to default processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs when the notifier's HiddenEvent fires; closing both windows and calling Shutdown
        /// ends the process, so one popup cycle is one run.
        /// </summary>
        private void NotifierIsHidden(object sender, EventArgs e)
        {
            slideNotifyWnd.Close();
            Close();   // remove if you plan to run this continously
            Application.Current.Shutdown();
        }
        #endregion

        #region Cleanup
        protected override void OnClosing(System.ComponentModel.CancelEventArgs args)
        {
            slideNotifyWnd.Close();
        }
        #endregion

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (slideNotifyWnd.GetCurrentDisplayState() == NSCUTaskbarNotifier.TaskbarNotifier.DisplayStates.Hidden)
                slideNotifyWnd.Notify();
        }
    }
}
