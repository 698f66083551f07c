/*
 * Lets the user choose how the microphone picks up sound (auto, beam, normal or far) and switch
 * the VoIP and tablet options, keeping the radios and picture in line with driver wrapper objects.
 * The constructor hides each choice the driver does not support. When a camera and auto support
 * are present, it also starts a background worker. Click handlers on the UI thread and that worker
 * share radioState, where 255 means no known mode. Initialize reads driver state back into the
 * controls; it runs on Loaded and after any failed mode change. While the control is loaded and in
 * auto mode, the worker polls the auto sub-mode about once a second and reports progress, so the
 * UI thread swaps the picture.
 */
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;


namespace CommMain.Audio
{
    /// <summary>
    /// FarBeamPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class FarBeamPanel : UserControl
    {
        /// <summary>
        /// Mode codes compared with what GetFarBeamState and GetFarBeamAtomic return; ON and OFF
        /// are compared with each wrapper's CurrentState and with the stored window state.
        /// </summary>
        private const uint AUTO = 0;
        private const uint BEAM = 1;
        private const uint NORMAL = 2;
        private const uint FAR = 3;
        private const uint ON = 1;
        private const uint OFF = 0;

        /// <summary>
        /// Each manual picture is created only when its mode is supported, so an unsupported one
        /// stays null; the three auto pictures exist only when the worker was started.
        /// </summary>
        private readonly BitmapImage micBeamImg;
        private readonly BitmapImage micFarImg;
        private readonly BitmapImage micNormalImg;
        private readonly BitmapImage autoMicBeamImg;
        private readonly BitmapImage autoMicFarImg;
        private readonly BitmapImage autoMicNormalImg;

        /// <summary>
        /// 255 matches no mode code, so the first click on any radio counts as a change; Initialize
        /// resets it to 255 before reading the driver.
        /// </summary>
        private uint radioState = 255;
        private readonly CommLibs.Audio.Driver.FarBeam farBeam = new CommLibs.Audio.Driver.FarBeam();
        private readonly CommLibs.Audio.Driver.VoipMode voipMode = new CommLibs.Audio.Driver.VoipMode();
        private readonly CommLibs.Audio.Driver.TabletBeam tablet = new CommLibs.Audio.Driver.TabletBeam();
        private readonly CommLibs.Audio.Driver.AutoFarBeam autoFarBeam = new CommLibs.Audio.Driver.AutoFarBeam();

        /// <summary>
        /// Created only when camera and auto support are both present; when it is null, the click
        /// handlers set the picture themselves instead of reporting progress.
        /// </summary>
        private BackgroundWorker AutoMicWorker;
        private DoWorkEventHandler doAutoMicWorker;

        /// <summary>
        /// Set by Loaded and cleared by Unloaded; the worker polls the driver only while it is
        /// true.
        /// </summary>
        private bool load;

        /// <summary>
        /// Filled by GetAutoBeamFormingWindowState each time the user switches into auto mode.
        /// </summary>
        private uint regAutBfWindState;
        /// <summary>
        /// Last auto sub-mode read by the worker thread; ProgressChanged reads it on the UI thread
        /// to pick the auto picture.
        /// </summary>
        private uint farBeamAtomic = NORMAL;

        public FarBeamPanel()
        {
            InitializeComponent();
            // Without command support, the whole option panel is hidden, except in the designer so
            // the layout can still be edited.
            if (farBeam.IsCmdSupport())
            {
                if (farBeam.IsBeamSupport())
                {
                    micBeamImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu1.png"));
                }
                else
                {
                    OnlyRadio.Visibility = Visibility.Collapsed;
                }

                if (farBeam.IsFarSupport())
                {
                    micFarImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu3.png"));
                }
                else
                {
                    MultRadio.Visibility = Visibility.Collapsed;
                }

                // The normal picture is needed whenever either other mode exists; if neither beam
                // nor far is supported, the whole radio stack is hidden.
                if (farBeam.IsBeamSupport() || farBeam.IsFarSupport())
                {
                    micNormalImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu2.png"));
                }
                else
                {
                    FarBeamStack.Visibility = Visibility.Collapsed;
                }

                // The options heading is hidden only when the tablet, VoIP and radio groups are
                // all absent.
                if (!tablet.IsSupport() && !voipMode.IsSupport() && FarBeamStack.Visibility == Visibility.Collapsed)
                {
                    OptText.Visibility = Visibility.Collapsed;
                }

                if (CommLibs.Common.DllInvoke.IsCamera())
                {
                    if (autoFarBeam.IsSupport())
                    {
                        //Auto Mic
                        if (AutoMicWorker == null)
                        {
                            AutoMicWorker = new BackgroundWorker();
                        }

                        if (doAutoMicWorker == null)
                        {
                            doAutoMicWorker = new DoWorkEventHandler(AutoMicWorker_DoWork);
                        }
                        // WorkerReportsProgress must be true before any ReportProgress call, or
                        // BackgroundWorker throws InvalidOperationException.
                        AutoMicWorker.DoWork += doAutoMicWorker;
                        AutoMicWorker.ProgressChanged += AutoMicWorker_ProgressChanged;
                        AutoMicWorker.WorkerReportsProgress = true;

                        // The worker starts at construction, before Loaded, and idles in 100 ms
                        // sleeps until load becomes true.
                        AutoMicWorker.RunWorkerAsync();

                        autoMicBeamImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamAuto1.png"));
                        autoMicNormalImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamAuto2.png"));
                        autoMicFarImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamAuto3.png"));
                    }
                    else
                    {
                        AutoRadio.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    AutoRadio.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    OptMicPanel.Visibility = Visibility.Collapsed;
                }
            }
            // In the designer no driver state is read, so a sample picture is shown.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                MicImg.Source = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu1.png"));
            }
        }

        /// <summary>
        /// Sets load before Initialize so the worker resumes polling with the freshly read
        /// radioState.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            load = true;
            Initialize();
        }

        /// <summary>
        /// Only pauses polling; the worker thread keeps running and waits for the next Loaded.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            load = false;
        }

        public void Initialize()
        {
            if (farBeam.IsCmdSupport())
            {
                radioState = 255;

                // Auto wins only if it is supported, its radio is visible and its state is ON. The
                // manual state is then not read, and the picture is left for the worker to set.
                if (autoFarBeam.IsSupport() && (AutoRadio.Visibility == Visibility.Visible && autoFarBeam.CurrentState == ON))
                {
                    radioState = AUTO;
                    AutoRadio.IsChecked = true;
                }

                if (radioState != AUTO)
                {
                    // Example: a return of 3 checks MultRadio and shows the far picture. A value
                    // outside 1..3 hides the stack and is kept in radioState, so any later radio
                    // click still sees a change.
                    radioState = farBeam.GetFarBeamState();
                    if (radioState == BEAM)//only
                    {
                        OnlyRadio.IsChecked = true;
                        MicImg.Source = micBeamImg;
                    }
                    else if (radioState == NORMAL)
                    {
                        NormalVoipRadio.IsChecked = true;
                        MicImg.Source = micNormalImg;
                    }
                    else if (radioState == FAR)
                    {
                        MultRadio.IsChecked = true;
                        MicImg.Source = micFarImg;
                    }
                    else
                    {
                        FarBeamStack.Visibility = Visibility.Collapsed;
                    }
                }
                // Capability hides these boxes first; the CurrentState checks below can still set
                // IsChecked on a hidden box, or hide a box whose state is neither ON nor OFF.
                if (!tablet.IsSupport())
                {
                    TabletCheck.Visibility = Visibility.Collapsed;
                }

                if (!voipMode.IsSupport())
                {
                    VoipCheck.Visibility = Visibility.Collapsed;
                }

                if (voipMode.CurrentState == ON)
                {
                    VoipCheck.IsChecked = true;
                }
                else if (voipMode.CurrentState == OFF)
                {
                    VoipCheck.IsChecked = false;
                }
                else
                {
                    VoipCheck.Visibility = Visibility.Collapsed;
                }

                if (tablet.CurrentState == ON)
                {
                    TabletCheck.IsChecked = true;
                }
                else if (tablet.CurrentState == OFF)
                {
                    TabletCheck.IsChecked = false;
                }
                else
                {
                    TabletCheck.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    OptMicPanel.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The click has already checked AutoRadio. The info dialog is shown first, if it reports
        /// itself enabled, and Close is called whether or not it was shown. If the stored window
        /// state is then OFF, the radio matching the current manual radioState is checked again to
        /// undo the click. Otherwise auto is switched on, and radioState becomes AUTO only if the
        /// driver accepts it.
        /// </summary>
        private void AutoRadio_Click(object sender, RoutedEventArgs e)
        {
            if (radioState != AUTO)
            {
                CommLibsWpf.AutoBfInfoWindow f = new CommLibsWpf.AutoBfInfoWindow();

                if (f.IsEnable())
                {
                    f.Owner = Window.GetWindow(this);
                    f.ShowDialog();
                }
                f.Close();

                CommLibs.Common.DllInvoke.GetAutoBeamFormingWindowState(ref regAutBfWindState);
                if (regAutBfWindState == OFF)
                {
                    if (radioState == BEAM)//only
                    {
                        OnlyRadio.IsChecked = true;
                        MicImg.Source = micBeamImg;
                    }
                    if (radioState == NORMAL)
                    {
                        NormalVoipRadio.IsChecked = true;
                        MicImg.Source = micNormalImg;
                    }
                    if (radioState == FAR)
                    {
                        MultRadio.IsChecked = true;
                        MicImg.Source = micFarImg;
                    }
                }
                else
                {
                    if(autoFarBeam.On())
                    {
                        AutoRadio.IsChecked = true;
                        radioState = AUTO;
                    }
                    else
                    {
                        // If the driver refuses, the radio is disabled and radioState keeps its
                        // manual value.
                        AutoRadio.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on a real change. On success it leaves auto if needed, stores the new mode and
        /// updates the picture. On failure Initialize re-reads the driver so the radios match it
        /// again.
        /// </summary>
        private void OnlyRadio_Click(object sender, RoutedEventArgs e)
        {
            if (radioState != BEAM)
            {
                if (farBeam.SetBeam())
                {
                    //AutoMic
                    if (radioState == AUTO)
                    {
                        // Must run before radioState is overwritten below, because the test
                        // depends on the old value being AUTO.
                        autoFarBeam.Off();
                    }

                    radioState = BEAM;
                    if (AutoMicWorker != null)
                    {
                        // ProgressChanged runs on the UI thread and, now that radioState is no
                        // longer AUTO, shows the manual picture for the new mode.
                        AutoMicWorker.ReportProgress(0);
                    }
                    else
                    {
                        MicImg.Source = micBeamImg;
                    }
                }
                else
                {
                    // On failure the panel is read again from the driver.
                    Initialize();
                }
            }
        }

        /// <summary>
        /// Same sequence as OnlyRadio_Click, using SetNormal and the normal picture.
        /// </summary>
        private void NormalVoipRadio_Click(object sender, RoutedEventArgs e)
        {
            if (radioState != NORMAL)
            {
                if (farBeam.SetNormal())
                {
                    //AutoMic
                    if (radioState == AUTO)
                    {
                        autoFarBeam.Off();
                    }

                    radioState = NORMAL;
                    if (AutoMicWorker != null)
                    {
                        AutoMicWorker.ReportProgress(0);
                    }
                    else
                    {
                        MicImg.Source = micNormalImg;
                    }
                }
                else
                {
                    // On failure the panel is read again from the driver.
                    Initialize();
                }
            }
        }

        /// <summary>
        /// Same sequence as OnlyRadio_Click, using SetFar and the far picture.
        /// </summary>
        private void MultRadio_Click(object sender, RoutedEventArgs e)
        {
            if (radioState != FAR)
            {
                if (farBeam.SetFar())
                {
                    //AutoMic
                    if (radioState == AUTO)
                    {
                        autoFarBeam.Off();
                    }

                    radioState = FAR;
                    if (AutoMicWorker != null)
                    {
                        AutoMicWorker.ReportProgress(0);
                    }
                    else
                    {
                        MicImg.Source = micFarImg;
                    }
                }
                else
                {
                    // On failure the panel is read again from the driver.
                    Initialize();
                }
            }
        }

        /// <summary>
        /// If the toggle fails, the box is disabled rather than set back.
        /// </summary>
        private void VoipCheck_Click(object sender, RoutedEventArgs e)
        {
            if (!voipMode.OnOff())
            {
                VoipCheck.IsEnabled = false;
            }
        }

        private void TabletCheck_Click(object sender, RoutedEventArgs e)
        {
            if (!tablet.OnOff())
            {
                TabletCheck.IsEnabled = false;
            }
        }

        /// <summary>
        /// In auto mode the picture follows farBeamAtomic and is assigned only when it differs; a
        /// value outside 1..3 leaves the picture as it is. Otherwise the picture follows the manual
        /// radioState.
        /// </summary>
        private void AutoMicWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if(radioState==AUTO)
            {
                if (farBeamAtomic == BEAM && MicImg.Source!=autoMicBeamImg)
                {
                    MicImg.Source = autoMicBeamImg;
                }
                else if (farBeamAtomic == NORMAL && MicImg.Source != autoMicNormalImg)
                {
                    MicImg.Source = autoMicNormalImg;
                }
                else if (farBeamAtomic == FAR && MicImg.Source != autoMicFarImg)
                {
                    MicImg.Source = autoMicFarImg;
                }
            }
            else
            {
                if (radioState == BEAM)//only
                {
                    MicImg.Source = micBeamImg;
                }
                else if (radioState == NORMAL)
                {
                    MicImg.Source = micNormalImg;
                }
                else if (radioState == FAR)
                {
                    MicImg.Source = micFarImg;
                }
            }
        }

        /// <summary>
        /// The loop has no exit. While loaded in auto mode it reads the driver and reports once per
        /// second; in every other case it checks again after 100 ms.
        /// </summary>
        private void AutoMicWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (load)
                {
                    if (radioState == AUTO)
                    {
                        // Written on this worker thread and read by ProgressChanged on the UI
                        // thread.
                        farBeamAtomic = autoFarBeam.GetFarBeamAtomic();
                        AutoMicWorker.ReportProgress(0);
                        System.Threading.Thread.Sleep(1000);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                else
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
    }
}
