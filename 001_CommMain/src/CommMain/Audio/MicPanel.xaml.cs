/*
 * Shows the microphone volume slider with a key-sound suppression or low-mic checkbox and keeps
 * them in step with the system. A background worker started by the constructor loops forever.
 * Every 100 ms while the control is loaded, it posts a volume refresh to the UI thread at idle
 * priority. When the low-mic checkbox is visible, the refresh goes through lowMic.LowMicWork with
 * the two delegates instead. Loaded starts recording, sets load and runs Initialize; Unloaded
 * stops recording and clears load. The userChange flag separates slider updates made by code from
 * user drags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.ComponentModel;
using CommLibs.Common;
using CommLibs.Audio.Driver;
using CommLibs.Audio.Volume;

namespace CommMain.Audio
{
    /// <summary>
    /// MicPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class MicPanel : UserControl
    {
        private const uint S_OK = 0;

        /// <summary>
        /// vol reads and writes the system microphone level: its CurrentVolume is copied into the
        /// slider, and the slider value goes back through SetVolume.
        /// </summary>
        private readonly VolumControl vol = new(new MicVolume());
        private readonly KeyNoiseSup keyNoise = new();
        private readonly LowMic lowMic = new();
        private readonly BackgroundWorker worker = new();
        /// <summary>
        /// Starts false, so slider changes before the first successful GetCurrentVolume are not
        /// written to the system.
        /// </summary>
        private bool userChange;
        /// <summary>
        /// Read on the worker thread; true only between Loaded and Unloaded, and gates the 100 ms
        /// refresh.
        /// </summary>
        private bool load;

        /// <summary>
        /// Both delegates stay null unless the constructor finds key-sound suppression unsupported
        /// and low-mic supported. They are passed to LowMicWork only while LowMicCheck is visible,
        /// which after Initialize happens only in that same case.
        /// </summary>
        Action<Object, RoutedPropertyChangedEventArgs<double>>? micSlider_ValueChanged;
        Action? getCurrentVolume;

        public MicPanel()
        {
            InitializeComponent();

            if (keyNoise.IsSupport() == false && lowMic.IsSupport())
            {
                micSlider_ValueChanged = MicSlider_ValueChanged;
                getCurrentVolume = GetCurrentVolume;
            }

            worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
            // The worker runs from construction but posts nothing until Loaded sets load.
            worker.RunWorkerAsync();
        }

        private void UserControl_Loaded(System.Object sender, RoutedEventArgs e)
        {
            // 先にキャプチャ処理を開始する
            DllInvoke.StartRecording();

            // Set after recording has started, so the worker's polling begins only then.
            load = true;

            // ボリューム処理を呼び出す
            GetCurrentVolume();

            // キーサウンド抑制/ローマイクのチェック状態を初期化する
            Initialize();
        }

        // キーサウンド抑制/ローマイクの表示とチェック状態を
        // 現在の状態に合わせて設定する
        public void Initialize()
        {
            // キーサウンド抑制
            if (keyNoise.IsSupport())
            {
                // Key-sound suppression takes precedence: when it is supported, the low-mic
                // checkbox is hidden whatever low-mic support is.
                LowMicCheck.Visibility = Visibility.Hidden;

                // CurrentState 1 means on and 0 means off; any other value leaves the check state
                // alone and disables the checkbox.
                if (keyNoise.CurrentState == 1)
                {
                    KeySupCheck.IsChecked = true;
                }
                else if (keyNoise.CurrentState == 0)
                {
                    KeySupCheck.IsChecked = false;
                }
                else
                {
                    KeySupCheck.IsEnabled = false;
                }
            }
            else
            {
                KeySupCheck.Visibility = Visibility.Hidden;

                // ローマイク
                if (lowMic.IsSupport())
                {
                    if (lowMic.CurrentState == 1)
                    {
                        LowMicCheck.IsChecked = true;
                    }
                    else if (lowMic.CurrentState == 0)
                    {
                        LowMicCheck.IsChecked = false;
                    }
                    else
                    {
                        LowMicCheck.IsEnabled = false;
                    }
                }
                else
                {
                    LowMicCheck.Visibility = Visibility.Hidden;
                }
            }
        }

        private void MicSlider_ValueChanged(Object sender,
            RoutedPropertyChangedEventArgs<System.Double> e)
        {
            // userChange is false while GetCurrentVolume sets the slider in code, so reading the
            // volume does not write it straight back.
            if (userChange == false)
            {
                return;
            }

            // Sliderの値をシステムのマイク音量に設定する
            if (vol.SetVolume((float)MicSlider.Value) == false)
            {
                // A failed write disables the slider; the next successful GetCurrentVolume from
                // the worker enables it again.
                MicSlider.IsEnabled = false;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DllInvoke.StopRecording();
            // Clearing load stops new refreshes from being posted, but the worker thread itself
            // keeps looping.
            load = false;
        }

        private void GetCurrentVolume()
        {
            if (vol.GetCurrentVolume())
            {
                userChange = false;
                MicSlider.IsEnabled = true;
                // Setting Value here raises ValueChanged, which userChange turns into a no-op.
                MicSlider.Value = vol.CurrentVolume;
                userChange = true;
            }
            else
            {
                // On a failed read the slider is disabled rather than left showing a stale value.
                MicSlider.IsEnabled = false;
            }
        }

        // バックグラウンド処理
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (load)
                {
                    // BeginInvoke is needed because the controls belong to the UI thread, and
                    // ApplicationIdle runs the refresh only after input and rendering work. Posts
                    // are not awaited, so each 100 ms pass queues another refresh.
                    MicSlider.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(() =>
                    {
                        if (LowMicCheck.Visibility == Visibility.Visible)
                        {
                            lowMic.LowMicWork(micSlider_ValueChanged, getCurrentVolume);
                        }
                        else
                        {
                            GetCurrentVolume();
                        }
                    }));
                }

                Thread.Sleep(100);
            }
        }

        // ローマイク
        private void LowMicCheck_Click(object sender, RoutedEventArgs e)
        {
            if (lowMic.OnOff() == false)
            {
                // A failed toggle leaves the checkbox disabled; Initialize never sets IsEnabled
                // back to true.
                LowMicCheck.IsEnabled = false;
            }
        }

        // キーサウンド抑制押下時の処理
        private void KeySupCheck_Click(object sender, RoutedEventArgs e)
        {
            if (keyNoise.OnOff() == false)
            {
                // Same rule as low-mic: a failed toggle keeps the key-sound checkbox disabled for
                // the life of the control.
                KeySupCheck.IsEnabled = false;
            }
        }
    }
}
