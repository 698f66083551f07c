/*
 * Runs a camera through CommDllClass on a WPF page. Loading opens the native interfaces with the
 * page's window handle, fills the capture-size combo and attaches a Windows Forms timer whose
 * ticks copy a preview frame into CameraImage. The timer starts only after a size is chosen: a
 * selection reopens the interfaces, renders at that size, rereads the three image sliders and
 * enables it. Each path that closes the interfaces disables the timer first. Snapshot closes the
 * camera and runs an external program, blocking until it exits, then reopens. A static named mutex
 * decides on load whether snapshots are allowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using System.Threading;
using System.Diagnostics;
using CommImportLibrary;
using Forms = System.Windows.Forms;

namespace Communications_Utility
{
    /// <summary>
    /// Interaction logic for TabCameraSettings.xaml
    /// </summary>
    public partial class TabCameraSettings : Page
    {
        #region Const values

        // Camera Const 
        // Camera Size (the UI part size) 
        private const int CAMERA_MAX_WIDTH = 280;
        /// <summary>
        /// With CAMERA_MAX_WIDTH, these are the limits given to CommCameraPreviewSizeClass to size
        /// CameraImage for the chosen capture size.
        /// </summary>
        private const int CAMERA_MAX_HEIGHT = 200;
        // Framerate (for UI refresh)
        private const int CAMERA_FRAME = 33;
        // CameraData size
        private const int CAMERA_DATA_SIZE = 6912100;
        // Mute flags
        private const uint CAMERA_OWN_APPLI = 0x00000001;

        // SnapShot.exe path
        private const string SNAPSHOT_EXE = @"\SnapShot.exe";
        /// <summary>
        /// Name of a system-wide mutex. If another holder has it when the snapshot button loads,
        /// the button is disabled.
        /// </summary>
        private static string strSnapShotName = "Communications Utility SnapShot";

        // Return Value
        private const uint S_OK = 0x00000000;

        #endregion Const values

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the preview handler can touch
        /// CameraImage directly.
        /// </summary>
        private Forms.Timer timer = new Forms.Timer();
        /// <summary>
        /// One handler instance, added to the timer on each Loaded and removed on each Unloaded.
        /// </summary>
        private EventHandler eh;
        /// <summary>
        /// Disabled, with its events pumped, while the snapshot program runs.
        /// </summary>
        private Window1 mainwindow;

        /// <summary>
        /// Static, so every instance of this page shares one handle, and each snapshot-button load
        /// closes the previous one.
        /// </summary>
        private static System.Threading.Mutex mutex;

        public TabCameraSettings(Window1 window)
        {
            mainwindow = window;
            eh = new System.EventHandler(TickEventHander);

            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The interfaces are opened before the preview is set up. The 33 ms interval gives
            // about 30 ticks a second, but the timer is not enabled here.
            CameraInitializeLoad();
            CommCameraStaticClass.InitCameraPreview();

            timer.Interval = CAMERA_FRAME;
            timer.Tick += eh;

        }

        private void CameraInitializeLoad()
        {

            // FromVisual returns null when the page is not connected to a window, so this needs a
            // loaded page.
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
            IntPtr hwnd = source.Handle;
            
            // If either step fails, the method returns before the size list is filled. With
            // nothing to select, the timer never starts.
            uint result = CommDllClass.Initialize(hwnd);
            if (result != S_OK)
                return;

            result = CommDllClass.InitializeVideo();
            if (result != S_OK)
                return;

            // Callers clear the combo before this runs again, so the list is rebuilt from empty
            // rather than added to.
            CommCameraStaticClass.SetComboBox(SnapShotSizeComb);
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // The timer is stopped and its handler removed before the interfaces close so no
            // tick reads from a closed camera and the next load adds it once; if closing fails,
            // the size list and preview are left as they are.
            timer.Enabled = false;
            timer.Tick -= eh;
            uint result = CommDllClass.CloseInterfaces();
            if (result != S_OK)
                return;

            SnapShotSizeComb.Items.Clear();

            CommCameraStaticClass.UnInitCameraPreview();
        }

        /* Initializing contrast slider */
        private void ContrastSliderInitialize()
        {

            // If either the range or the current value cannot be read, the whole contrast grid is
            // collapsed. That also drops contrast from Reset.
            int min = 0, max = 0, steppingDelta = 0, defaultValue = 0, value = 0;

            uint result = CommDllClass.GetContrastRange(ref min, ref max, ref steppingDelta, ref defaultValue);
            if (result == S_OK)
            {
                result = CommDllClass.GetContrastStatus(ref value);
                if (result != S_OK)
                {
                    this.ConstrastGrid.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                // The slider is hidden while its limits and value are loaded.
                // ContrastSlider_ValueChanged acts only on a visible slider, so these assignments
                // are not sent back to the camera.
                this.ContrastSlider.Visibility = System.Windows.Visibility.Hidden;

                this.ContrastSlider.Maximum = max;
                this.ContrastSlider.Minimum = min;
                // Value is set after the limits, so it is checked against the camera's range
                // instead of the slider's previous one.
                this.ContrastSlider.Value = value;

                this.ContrastSlider.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.ConstrastGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /* Setting contrast*/
        private void ContrastSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.ContrastSlider.Visibility == System.Windows.Visibility.Visible)
            {
                // The cast truncates the slider's double, so 127.8 is sent as 127. On failure the
                // slider is disabled and dimmed, and this page never re-enables it.
                uint result = CommDllClass.SetContrast((uint)this.ContrastSlider.Value);
                if (result != S_OK)
                {
                    this.ContrastSlider.IsEnabled = false;
                    this.ContrastSlider.Opacity = 0.5;
                }
            }
        }

        /* Initializing the brightness slider */
        private void BrightnessSliderInitialize()
        {

            // Same steps as contrast: a failed query collapses the brightness grid, and hiding the
            // slider keeps loaded values from being written back.
            int min = 0, max = 0, steppingDelta = 0, defaultValue = 0, value = 0;

            uint result = CommDllClass.GetBrightnessRange(ref min, ref max, ref steppingDelta, ref defaultValue);
            if (result == S_OK)
            {
                result = CommDllClass.GetBrightnessStatus(ref value);
                if (result != S_OK)
                {
                    this.BrightnessGrid.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                this.BrightnessSlider.Visibility = System.Windows.Visibility.Hidden;

                BrightnessSlider.Maximum = max;
                BrightnessSlider.Minimum = min;
                BrightnessSlider.Value = value;

                BrightnessSlider.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                 this.BrightnessGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /* Setting the brightness */
        private void BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Writes only while the slider is visible, so values loaded by
            // BrightnessSliderInitialize are not echoed to the camera.
            if (this.BrightnessSlider.Visibility == System.Windows.Visibility.Visible)
            {
                uint result = CommDllClass.SetBrightness((uint)this.BrightnessSlider.Value);
                if (result != S_OK)
                {
                    this.BrightnessSlider.IsEnabled = false;
                    this.BrightnessSlider.Opacity = 0.5;
                }
            }
        }

        /* Initializing the saturation slider*/
        private void SaturationSliderInitialize()
        {
            
            // Same steps as contrast, for saturation: a failed range or status query collapses
            // SaturationGrid.
            int min = 0, max = 0, steppingDelta = 0, defaultValue = 0, value = 0;

            uint result = CommDllClass.GetSaturationRange(ref min, ref max, ref steppingDelta, ref defaultValue);
            if (result == S_OK)
            {
                result = CommDllClass.GetSaturationStatus(ref value);
                if (result != S_OK)
                {
                    this.SaturationGrid.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                this.SaturationSlider.Visibility = System.Windows.Visibility.Hidden;

                SaturationSlider.Maximum = max;
                SaturationSlider.Minimum = min;
                SaturationSlider.Value = value;

                SaturationSlider.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.SaturationGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /* Setting the saturation */
        private void SaturationSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A failed write leaves the slider disabled at half opacity.
            if (this.SaturationSlider.Visibility == System.Windows.Visibility.Visible)
            {
                uint result = CommDllClass.SetSaturation((uint)this.SaturationSlider.Value);
                if (result != S_OK)
                {
                    this.SaturationSlider.IsEnabled = false;
                    this.SaturationSlider.Opacity = 0.5;
                }
            }
        }

        private void TickEventHander(object obj, EventArgs arg)
        {
            // Runs on every 33 ms tick while the timer is enabled.
            CommCameraStaticClass.SetCameraPreview(CameraImage);       
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {

            // These locals are reused by all three range queries; only defaultValue is read after
            // each one.
            int min = 0, max = 0, steppingDelta = 0, defaultValue = 0;

            // Collapsed grids are skipped. For a visible grid, setting the slider's value fires
            // its ValueChanged handler, which sends the default to the camera.
            if (ConstrastGrid.Visibility != System.Windows.Visibility.Collapsed)
            {
                uint result = CommDllClass.GetContrastRange(ref min, ref max, ref steppingDelta, ref defaultValue);
                if (result == S_OK)
                {
                    this.ContrastSlider.Value = defaultValue;
                }
                else
                {
                    // A failed query disables Reset, but the remaining settings are still reset.
                    ResetButton.IsEnabled = false;
                    ResetButton.Opacity = 0.5;
                }
            }

            if (BrightnessGrid.Visibility != System.Windows.Visibility.Collapsed)
            {
                uint result = CommDllClass.GetBrightnessRange(ref min, ref max, ref steppingDelta, ref defaultValue);
                if (result == S_OK)
                {
                    this.BrightnessSlider.Value = defaultValue;
                }
                else
                {
                    ResetButton.IsEnabled = false;
                    ResetButton.Opacity = 0.5;
                }
            }

            if (SaturationGrid.Visibility != System.Windows.Visibility.Collapsed)
            {
                uint result = CommDllClass.GetSaturationRange(ref min, ref max, ref steppingDelta, ref defaultValue);
                if (result == S_OK)
                {
                    this.SaturationSlider.Value = defaultValue;
                }
                else
                {
                    ResetButton.IsEnabled = false;
                    ResetButton.Opacity = 0.5;
                }
            }
        }

        private void TakeSnapShotButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the handle from an earlier load before opening a new one with the same name.
            if (mutex != null)
                mutex.Close();
            mutex = new System.Threading.Mutex(false, strSnapShotName);

            // A zero timeout only tests the mutex. If it is acquired, no one else holds it, so it
            // is released at once and the button stays enabled; if not, the button is disabled.
            if (mutex.WaitOne(0, false) == true)
            {
                mutex.ReleaseMutex();
                return;
            }
            else
            {
                TakeSnapShotButton.IsEnabled = false;
                TakeSnapShotButton.Opacity = 0.5;
            }
        }

        private void TakeSnapShotButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The capture size chosen in the combo is passed on before the camera is closed.
                CommCameraStaticClass.TakeSnapShot(SnapShotSizeComb);

                // The timer stops before the interfaces close, so no tick reads from a closed
                // camera.
                timer.Enabled = false;
                uint result = CommDllClass.CloseInterfaces();
                if (result != S_OK)
                    return;

                Process process;
                String path = CommGetFilePathClass.SetFilePath();
                path = path + SNAPSHOT_EXE;

                mainwindow.IsEnabled = false;
				// Pumping events lets the disabled state show, since WaitForExit below blocks the
				// UI thread.
				mainwindow.DoEvents();

                process = Process.Start(path);
                // This page's handle to the named mutex is closed before waiting on the program.
                mutex.Close();
                process.WaitForExit();
                process.Close();
                // Pauses 100 ms after the program exits, before the camera is reopened.
                Thread.Sleep(100);

				mainwindow.DoEvents();
                mainwindow.IsEnabled = true;

                // Clearing leaves SelectedIndex at -1, which SelectionChanged ignores, and
                // CameraInitializeLoad then refills the list.
                this.SnapShotSizeComb.Items.Clear();
                CameraInitializeLoad();

                // Restarted even though no size is selected after the refill.
                timer.Enabled = true;
            }
            catch (System.Exception)
            {
                this.TakeSnapShotButton.IsEnabled = false;
                // Past the disabling, the camera had been closed for the snapshot program: the
                // window, the camera and the timer come back as after it.
                if (!mainwindow.IsEnabled)
                {
                    mainwindow.IsEnabled = true;
                    this.SnapShotSizeComb.Items.Clear();
                    CameraInitializeLoad();
                    timer.Enabled = true;
                }
            }
        }

        private void ShowCameraBtton_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the show and hide buttons from the current camera state. This is also called
            // after each toggle and from SetShowHideButtonFromHotkey, so the pair stays in step.
            CommCameraStaticClass.SetShowHideButton(ShowCameraBtton, HideCameraBtton);
        }

        private void ShowCameraBtton_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons make the same two calls, so the state change comes from IsCameraMute,
            // not from which button was clicked.
            CommCameraStaticClass.IsCameraMute(ShowCameraBtton, HideCameraBtton);
            CommCameraStaticClass.SetShowHideButton(ShowCameraBtton, HideCameraBtton);
        }

        private void HideCameraBtton_Click(object sender, RoutedEventArgs e)
        {
            CommCameraStaticClass.IsCameraMute(ShowCameraBtton, HideCameraBtton);
            CommCameraStaticClass.SetShowHideButton(ShowCameraBtton, HideCameraBtton);
        }

        /// <summary>
        /// Public so the owning window can bring the buttons up to date when the camera state
        /// changes outside this page.
        /// </summary>
        public void SetShowHideButtonFromHotkey()
        {
            CommCameraStaticClass.SetShowHideButton(ShowCameraBtton, HideCameraBtton);
        }

        private void SnapShotSizeComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the combo gives -1 here, so clearing does not reopen the camera.
            if (SnapShotSizeComb.SelectedIndex != -1)
            {
                timer.Enabled = false;
                // A full close and reopen with the window handle comes before rendering at a new
                // size.
                uint result = CommDllClass.CloseInterfaces();
                if (result != S_OK)
                    return;

                HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
                IntPtr hwnd = source.Handle;

                result = CommDllClass.Initialize(hwnd);
                if (result != S_OK)
                {
                    return;
                }

                result = CommDllClass.InitializeVideo();
                if (result != S_OK)
                {
                    return;
                }

                // The items must be CommComboBoxItemClass, or this cast throws.
                CommComboBoxItemClass comboBoxItem = (CommComboBoxItemClass)SnapShotSizeComb.SelectedItem;

                // If rendering fails, the image is hidden and the other-camera text shown. The
                // sliders are still reread, but the method returns with the timer stopped.
                result = CommDllClass.RenderWebcam((uint)comboBoxItem.Width, (uint)comboBoxItem.Height);
                if (result != S_OK)
                {

                    this.CameraImage.Visibility = System.Windows.Visibility.Hidden;
                    this.UsingAnotherCameraText.Visibility = System.Windows.Visibility.Visible;
                    this.TakeSnapShotButton.IsEnabled = false;
                    this.TakeSnapShotButton.Opacity = 0.5;

                    ContrastSliderInitialize();
                    BrightnessSliderInitialize();
                    SaturationSliderInitialize();
                    return;
                }
                else
                {
                    this.CameraImage.Visibility = System.Windows.Visibility.Visible;
                    this.UsingAnotherCameraText.Visibility = System.Windows.Visibility.Collapsed;   
                    this.TakeSnapShotButton.IsEnabled = true;
                    this.TakeSnapShotButton.Opacity = 1;
                }
                

                // The second setup step follows the same failure handling as rendering.
                result = CommDllClass.SetupVideoWindow(0, 0, 0, 0);
                if (result != S_OK)
                {
                    this.CameraImage.Visibility = System.Windows.Visibility.Hidden;
                    this.UsingAnotherCameraText.Visibility = System.Windows.Visibility.Visible;
                    this.TakeSnapShotButton.IsEnabled = false;
                    this.TakeSnapShotButton.Opacity = 0.5;

                    ContrastSliderInitialize();
                    BrightnessSliderInitialize();
                    SaturationSliderInitialize();
                    return;
                }
                else
                {
                    this.CameraImage.Visibility = System.Windows.Visibility.Visible;
                    this.UsingAnotherCameraText.Visibility = System.Windows.Visibility.Collapsed;
                    this.TakeSnapShotButton.IsEnabled = true;
                    this.TakeSnapShotButton.Opacity = 1;
                }

                // The sliders are reread for the newly opened camera before the preview timer
                // starts.
                ContrastSliderInitialize();
                BrightnessSliderInitialize();
                SaturationSliderInitialize();

                timer.Enabled = true;

                // Built from the 280×200 limits and the selected capture size. After SetDate, its
                // MaxWidth and MaxHeight become the image's size.
                CommCameraPreviewSizeClass sizeClass = new CommCameraPreviewSizeClass(CAMERA_MAX_WIDTH, CAMERA_MAX_HEIGHT, comboBoxItem.Width, comboBoxItem.Height);
                sizeClass.SetDate();

                this.CameraImage.Height = sizeClass.MaxHeight;
                this.CameraImage.Width = sizeClass.MaxWidth;

            }
        }

        private void AdvancedCameraSettings_Click()
        {
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
            IntPtr hwnd = source.Handle;

            // If the launch fails, the button is disabled. The sliders are reread either way, so
            // they show the camera's current values.
            uint result = CommDllClass.LaunchSettings2(hwnd);
            if (result != S_OK)
                AdvancedCameraSettings.IsEnabled = false;

            ContrastSliderInitialize();
            BrightnessSliderInitialize();
            SaturationSliderInitialize();   
        }
    }
}
