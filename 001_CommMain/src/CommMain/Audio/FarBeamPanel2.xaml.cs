/*
 * A WPF panel that shows the microphone mode (beam, normal, far, voice recognition) and switches
 * it through driver wrapper objects, along with VoIP, tablet, auto-beam and auto voice-recognition
 * checkboxes. The constructor hides controls for features the driver lacks and loads the matching
 * images. Initialize reads the driver state back into the radio buttons, checkboxes and MicImg.
 * Radio click handlers call the driver setter and fall back to Initialize on failure. When a
 * camera and auto beam are available, a BackgroundWorker reports progress about once a second
 * while the panel is loaded, and the handler for those reports updates the lock state and image on
 * the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CommLibs.Audio.Driver;
using System.ComponentModel;
using System.Threading;
using System.Text;
using CommLibs.Common;
using CommLibsWpf;

namespace CommMain.Audio
{
    public partial class FarBeamPanel2 : System.Windows.Controls.UserControl
    {
        // ******************************************************
        // 定数
        // ******************************************************
        private const uint BEAM     = 1;
        private const uint NORMAL   = 2;
        private const uint FAR      = 3;
        private const uint VR      = 4;
        /// <summary>
        /// ON and OFF are compared with the wrappers' CurrentState; in Initialize, any other VoIP
        /// or tablet value is treated as no driver response and hides that checkbox.
        /// </summary>
        private const uint ON = 1;
        private const uint OFF = 0;
        /// <summary>
        /// Compared with nuance.GetNuanceState() to detect that voice recognition is actively
        /// listening.
        /// </summary>
        private const uint LISTEN = 1;

        // ******************************************************
        // 変数(private)
        // ******************************************************
        // Button用画像
        private readonly BitmapImage micBeamImg;
        /// <summary>
        /// Each image is loaded only when its feature is reported as supported, so an unsupported
        /// mode leaves its field null, and assigning it clears MicImg.
        /// </summary>
        private readonly BitmapImage micFarImg;
        private readonly BitmapImage micNormalImg;
        private readonly BitmapImage micVoiceRecImg;
        private readonly BitmapImage autoMicBeamImg;
        private readonly BitmapImage autoMicFarImg;
        private readonly BitmapImage autoMicNormalImg;
        private readonly BitmapImage autoMicVoiceRecImg;

        // 自動ビーム用
        private BackgroundWorker AutoMicWorker = null;
        /// <summary>
        /// The handler delegate is kept in a field so it is created only once, even if the worker
        /// setup runs again.
        /// </summary>
        private DoWorkEventHandler doAutoMicWorker = null;

        //画面のロードアンロードのためのフラグ
        private bool load;

        //選択したラジオボタンが更新出来たかを判断するフラグ
        private bool isAutoBeamRunning = false;
        /// <summary>
        /// Set while the auto voice recognition is listening, so the first tick after listening
        /// stops calls Initialize exactly once.
        /// </summary>
        private bool bListenMode = false;

        //現在設定されているラジオボタンの状態を保持するフラグ
        private uint radioState = 0xFF;

        // FARBEAM
        private readonly FarBeam farBeam = new FarBeam();
        /// <summary>
        /// These wrappers are the only path to the driver; every state shown in the panel is read
        /// from them rather than stored here.
        /// </summary>
        private readonly VoipMode voipMode = new VoipMode();
        private readonly TabletBeam tablet = new TabletBeam();
        private readonly AutoFarBeam autoFarBeam = new AutoFarBeam();
        private readonly Nuance nuance = new Nuance();

        // ******************************************************
        // コンストラクタ
        // ******************************************************
        public FarBeamPanel2()
        {
            // InitializeComponent must run first, because every branch below touches the named
            // XAML controls.
            InitializeComponent();

            // Without driver command support, no feature query is made and the whole option panel
            // is hidden, except in the designer.
            if (farBeam.IsCmdSupport())  // ドライバーサポート
            {
                // ビーム画像ロード
                if (farBeam.IsBeamSupport())
                {
                    micBeamImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu1.png"));
                }
                else
                {
                    // ビーム非サポート時の処理
                    OnlyRadio.Visibility = Visibility.Collapsed;
                }

                // 遠達画像ロード
                if (farBeam.IsFarSupport())
                {
                    micFarImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu3.png"));
                }
                else
                {
                    // 遠達非サポート時の処理
                    MultRadio.Visibility = Visibility.Collapsed;
                }

                // 標準画像ロード
                if (farBeam.IsBeamSupport() || farBeam.IsFarSupport())
                {
                    micNormalImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu2.png"));
                }
                else
                {
                    // どちらもサポートしない場合は標準ボタンを表示しない
                    NormalVoipRadio.Visibility = Visibility.Collapsed;
                }

                // The voice-recognition images load whenever the driver supports the command, even
                // if the Nuance checkbox is hidden later because nuance.IsSupport() is false.
                if (farBeam.IsVRCommandSupport())  // Nuance
                {
                    micVoiceRecImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu4.png"));

                    // 自動遠達用音声認識Nuance表示用音声認識画像ロード
                    autoMicVoiceRecImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamAuto4.png"));

                    // The checkbox reflects the current driver state at construction; any
                    // CurrentState other than ON leaves it unchecked.
                    if (nuance.IsSupport())
                    {
                        // 自動遠達用音声認識ON/OFFチェックボックスの初期化
                        if (nuance.CurrentState == ON)
                        {
                            AutoOptNuanceCheck.IsChecked = true;
                        }
                        else
                        {
                            AutoOptNuanceCheck.IsChecked = false;
                        }
                    }
                    else
                    {
                        AutoOptNuanceCheck.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // 音声認識非サポート時の処理
                    VoiceRecRadio.Visibility      = Visibility.Collapsed;
                   
                    AutoOptNuanceCheck.Visibility = Visibility.Collapsed;
                }
               
                // FarBeamStack is hidden only when all three radio-button features are
                // unsupported.
                if (farBeam.IsBeamSupport() == false && farBeam.IsFarSupport() == false && 
                    farBeam.IsVRCommandSupport() == false)
                {
                    // ビーム、遠達、音声認識のどれもサポートしない時はラジオボタン画像
                    // とラベルを非表示にする
                    FarBeamStack.Visibility = Visibility.Collapsed;
                }

                // OptText is hidden only when all five features are unsupported; a single
                // supported feature keeps it visible.
                if (tablet.IsSupport() == false && voipMode.IsSupport() == false &&
                    farBeam.IsBeamSupport() == false && farBeam.IsFarSupport() == false &&
                    farBeam.IsVRCommandSupport() == false)
                {
                    // VOIP、タブレットモードのどちらもサポートしない時は
                    // Voice and Beam以降を非表示にする
                    OptText.Visibility = Visibility.Collapsed;
                }
                
                // Auto beam needs both a camera and auto-beam support; if either is missing, the
                // checkbox is hidden and no worker is created, so AutoMicWorker stays null and the
                // click handlers skip ReportProgress.
                if (DllInvoke.IsCamera())
                {
                    if (autoFarBeam.IsSupport())
                    {
                        // 自動ビーム用機器存在監視スレッド
                        if (AutoMicWorker == null)
                        {
                            AutoMicWorker = new BackgroundWorker();
                        }
                        if (doAutoMicWorker == null)
                        {
                            doAutoMicWorker = new DoWorkEventHandler(AutoMicWorker_DoWork);
                        }
                        // The DoWork loop never exits, so this worker runs for the life of the
                        // process.
                        AutoMicWorker.DoWork += doAutoMicWorker;
                        AutoMicWorker.ProgressChanged += new ProgressChangedEventHandler(AutoMicWorker_ProgressChanged);
                        // This must be true before any ReportProgress call, including the ones in
                        // the radio click handlers.
                        AutoMicWorker.WorkerReportsProgress = true;
                        AutoMicWorker.RunWorkerAsync();
                      
                        // 自動ビーム用画像ロード
                        autoMicBeamImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamAuto1.png"));

                        // 自動標準用画像ロード
                        autoMicNormalImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamAuto2.png"));

                        // 自動遠達用画像ロード
                        autoMicFarImg = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamAuto3.png"));
                    }
                    else
                    {
                        // 自動ビーム機能非サポート時の処理
                        AutoBeamCheck.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // カメラ非サポート時の処理
                    AutoBeamCheck.Visibility = Visibility.Collapsed;
                }

                //BIOS IDが「JI」の機種は自動ビーム機能を隠す
                StringBuilder biosid = new StringBuilder(10);
                // The ID is read into a buffer with capacity 10; if the call fails, the check is
                // skipped and the checkbox keeps its earlier visibility.
                if (DllInvoke.GetBiosID(biosid))
                {
                    // A match hides the auto-beam checkbox, but a worker started above keeps
                    // running.
                    if (biosid.ToString() == "JI")
                    {
                        AutoBeamCheck.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
            	// In the designer the option panel stays visible so the layout can be edited.
            	if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            		OptMicPanel.Visibility = Visibility.Collapsed;
            }
            
            // The designer gets a sample beam image because the driver-driven image loading above
            // does not produce one there.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject())){
            	MicImg.Source = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/MicBeamManu1.png"));
            }
        }
        
        // ******************************************************
        // Eventt処理
        // ******************************************************
        // Load
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The load flag gates the worker's reports, so ticks are only delivered while the
            // control is in the visual tree.
            load = true;
            // Initialize runs on every load, so returning to the panel picks up any mode change
            // made elsewhere.
            Initialize();
        }

        // Unload
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only the reports stop here; the worker loop itself keeps sleeping and checking the
            // flag.
            load = false;
        }
  
        // 初期化
        public void Initialize()
        {
            // Reruns the constructor's driver check, so a later call can still hide the panel.
            if (farBeam.IsCmdSupport())  // ドライバーサポート
            {
                // チェックボックス処理
                if (autoFarBeam.IsSupport() && AutoBeamCheck.Visibility == Visibility.Visible)  // 自動ビームサポート
                {
                    // チェックボックスの初期化
                    if (autoFarBeam.CurrentState == ON)
                    {
                        AutoBeamCheck.IsChecked = true;
                    }
                    else
                    {
                        AutoBeamCheck.IsChecked = false;
                    }
                }

                // 処理状態を初期化
                radioState = 0xFF;

                // 音声認識実行中の場合
                if (AutoOptNuanceCheck.IsChecked == true && nuance.GetNuanceState() == LISTEN)  // 音声認識実行中
                {
                    // 自動遠達モード用音声認識画像
                    MicImg.Source = autoMicVoiceRecImg;
                }
                else  // 音声認識非実行中
                {
                    // The driver's mode becomes the cached radioState, which the click handlers
                    // compare against to skip redundant driver calls. While listening, this branch
                    // is skipped and radioState stays 0xFF, so the next radio click always reaches
                    // the driver.
                    radioState = farBeam.GetFarBeamState();

                    // ビーム
                    if (radioState == BEAM)
                    {
                        OnlyRadio.IsChecked = true;

                        // isAutoBeamRunning is set by the progress handler just before it calls
                        // Initialize, which picks the auto image instead of the manual one.
                        if (isAutoBeamRunning == false)  // 自動ビーム動作中でない時
                        {
                            // ビーム時画像
                            MicImg.Source = micBeamImg;
                        }
                        else  // 自動ビーム動作中の時
                        {
                            // 自動ビーム時画像
                            MicImg.Source = autoMicBeamImg;
                        }
                    }
                    // 標準
                    else if (radioState == NORMAL)
                    {
                        NormalVoipRadio.IsChecked = true;

                        if (isAutoBeamRunning == false)  // 自動ビーム動作中でない時
                        {
                            // 標準時画像
                            MicImg.Source = micNormalImg;
                        }
                        else  // 自動ビーム動作中の時
                        {
                            // 自動標準時画像
                            MicImg.Source = autoMicNormalImg;
                        }
                    }
                    // 遠達
                    else if (radioState == FAR)
                    {
                        MultRadio.IsChecked = true;

                        if (isAutoBeamRunning == false)  // 自動ビーム動作中でない時
                        {
                            // 遠達時画像
                            MicImg.Source = micFarImg;
                        }
                        else  // 自動ビーム動作中の時
                        {
                            // 自動遠達時画像
                            MicImg.Source = autoMicFarImg;
                        }
                    }
                    // NUANCE
                    else if (radioState == VR)
                    {
                        // The VR mode is not kept while auto beam runs: the driver is switched to
                        // normal and the manual normal image is shown, while radioState keeps the
                        // value VR read above.
                        if (isAutoBeamRunning == false)  // 自動ビーム動作中でない時
                        {
                            VoiceRecRadio.IsChecked = true;

                            // 音声認識時画像
                            MicImg.Source = micVoiceRecImg;
                        }
                        else  // 自動ビーム動作中の時
                        {
                            // The return value of SetNormal is ignored, so the Normal radio is
                            // checked even if the driver call fails.
                            farBeam.SetNormal();

                            // 念のため標準にしておく
                            NormalVoipRadio.IsChecked = true;

                            MicImg.Source = micNormalImg;
                        }
                    }
                    else
                    {
                        // ラジオボタンなし
                        FarBeamStack.Visibility = Visibility.Collapsed;
                    }
                }

                // Visibility is decided here and again below from CurrentState; either check can
                // hide the checkbox, but neither makes it visible again.
                if (tablet.IsSupport() == false)  // タブレットモード非サポート
                {
                    TabletCheck.Visibility = Visibility.Collapsed;
                }

                if (voipMode.IsSupport() == false)  // Voipモード非サポート
                {
                    VoipCheck.Visibility = Visibility.Collapsed;
                }

                // チェックボックスの初期化
                if (voipMode.CurrentState == ON)
                {
                    // Example: a CurrentState of ON checks the box, OFF clears it, and any other
                    // value hides it, as the branches below show.
                    VoipCheck.IsChecked = true;
                }
                else if (voipMode.CurrentState == OFF)
                {
                    VoipCheck.IsChecked = false;
                }
                else
                {
                    // デバイスドライバーの応答がない場合は非表示
                    VoipCheck.Visibility = Visibility.Collapsed;
                }

                // The tablet checkbox follows the same three-way rule as the VoIP checkbox.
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
                    // デバイスドライバーの応答がない場合は非表示
                    TabletCheck.Visibility = Visibility.Collapsed;
                }

              }
            else
            {
            	if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            		OptMicPanel.Visibility = Visibility.Collapsed;
            }
        }
        
        // マイクボタン：ワイド
        private void OnlyRadio_Click(object sender, RoutedEventArgs e)
        {
            // A click on the already active mode does nothing, which avoids a driver call when the
            // radio is re-clicked.
            if (radioState != BEAM)
            {
                // radioState changes only after the driver accepts the mode.
                if (farBeam.SetBeam())
                {
                    radioState = BEAM;

                    // なにかしらの状態を変更したことを伝える
                    if (AutoMicWorker != null)
                    {
                        // Sends an immediate progress report so the progress handler rechecks the
                        // auto and listening state without waiting up to a second for the next
                        // tick.
                        AutoMicWorker.ReportProgress(0);
                    }

                    MicImg.Source = micBeamImg;
                }
                else
                {
                    // When the driver call fails, the panel is read again from the driver, so it
                    // shows the driver's actual mode and a later click tries again.
                    // エラー時の理由は不明
                    Initialize();
                }
            }
        }

        // マイクボタン：標準
        private void NormalVoipRadio_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the beam handler: skip if already normal, update the cache only on
            // success, and re-read the driver on failure.
            if (radioState != NORMAL)
            {
                if (farBeam.SetNormal())
                {
                    radioState = NORMAL;

                    // なにかしらの状態を変更したことを伝える
                    if (AutoMicWorker != null)
                    {
                        AutoMicWorker.ReportProgress(0);
                    }

                    MicImg.Source = micNormalImg;
                }
                else
                {
                    // エラー時の理由は不明
                    Initialize();
                }
            }
        }
        
		// マイクボタン：遠達
        private void MultRadio_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the beam handler, for far mode.
            if (radioState != FAR)
            {
                if (farBeam.SetFar())
                {
                    radioState = FAR;

                    // なにかしらの状態を変更したことを伝える
                    if (AutoMicWorker != null)
                    {
                        AutoMicWorker.ReportProgress(0);
                    }

                    MicImg.Source = micFarImg;
                }
                else
                {
                    // エラー時の理由は不明
                    Initialize();
                }
            }
        }
        
		// マイクボタン：音声認識
        private void VoiceRecRadio_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the beam handler, for voice-recognition mode.
            if (radioState != VR)
            {
                // On success the manual voice image is shown; the progress report sent next can
                // still replace it if auto beam is running.
                if (farBeam.SetVR())
                {
                    radioState = VR;

                    // なにかしらの状態を変更したことを伝える
                    if (AutoMicWorker != null)
                    {
                        AutoMicWorker.ReportProgress(0);
                    }

                    MicImg.Source = micVoiceRecImg;
                }
                else
                {
                    // エラー時の理由は不明
                    Initialize();
                }
            }
        }

		// VOIPモード
        private void VoipCheck_Click(object sender, RoutedEventArgs e)
        {
            // OnOff toggles the VoIP mode in the driver; a failure disables the checkbox for the
            // rest of the panel's life, since nothing here enables it again.
            if (voipMode.OnOff() == false)  // 通常モード以外に遷移できなかった時
            {
                // 何度もクリックされないように停止
                VoipCheck.IsEnabled = false;
            }
        }

		// タブレットモード
        private void TabletCheck_Click(object sender, RoutedEventArgs e)
        {
            // Tablet mode uses the same toggle-and-disable-on-failure rule as VoIP.
            if (tablet.OnOff() == false)  // 通常モード以外に遷移できなかった時
            {
                // 何度もクリックされないように停止
                TabletCheck.IsEnabled = false;
            }
        }

		// 自動遠達用音声認識ON/OFF
        private void AutoOptNuanceCheck_Click(object sender, RoutedEventArgs e)
        {
                // A failed toggle disables the checkbox, but the unchecked branch below still runs
                // on the checkbox's new IsChecked value.
                if (nuance.OnOff() == false)  // ON/OFFが正常終了しなかった場合
                {
                    AutoOptNuanceCheck.IsEnabled = false;
                }
                // Turning the auto voice recognition off unlocks the radios right away; turning it
                // on leaves them for the progress handler to lock once listening starts.
                if (AutoOptNuanceCheck.IsChecked == false)  // 自動遠達用音声認識OFFの場合
                {
                    // ラジオボタンを制御可能
                    OptRadioStack.IsEnabled = true;
                    // 非表示メッセージメッセージ
                    AutoOptMess.Visibility = Visibility.Hidden;
                    // Re-reads the driver so the radios and image return to the manual mode.
                    Initialize();
                }
        }

		// 自動遠達ON/OFF
        private void AutoBeamCheck_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked has already been toggled by the click, so true means the user is turning
            // auto beam on.
            if (AutoBeamCheck.IsChecked == true)  // 自動遠達ON
            {
                // The info window is always created and closed, but it is shown modally only when
                // IsEnable() returns true; ShowDialog blocks until the user closes it.
                AutoBfInfoWindow afw = new AutoBfInfoWindow();

                if (afw.IsEnable())
                {
                    afw.Owner = Window.GetWindow(this);
                    afw.ShowDialog();
                }
                afw.Close();
                // On failure the checkbox stays checked but is disabled; the radios stay enabled
                // until a progress report finds auto beam running.
                if (autoFarBeam.On())
                {
                    AutoBeamCheck.IsChecked = true;
                }
                else
                {
                    AutoBeamCheck.IsEnabled = false;
                }
            }
            else  // 自動遠達OFF
            {
                // 自動マイクのＯＦＦ化
                autoFarBeam.Off();

                // 一旦元の設定に戻しておく
                radioState = farBeam.GetFarBeamState();

                // ラジオボタンを制御可能
                OptRadioStack.IsEnabled = true;
                // 非表示メッセージメッセージ
                AutoOptMess.Visibility = Visibility.Hidden;

                // 自動設定中の場合はラジオボタンにて変更するとエラーメッセージが
                // 表示されるのが気になるので、フラグを変更し動かないようにしておく
                isAutoBeamRunning = false;

                // isAutoBeamRunning was cleared first, so Initialize selects manual images;
                // otherwise the auto images would persist after turning auto beam off.
                Initialize();
            }
         }
        
        #region  自動遠達用音声認識実行中
        // 自動遠達用音声認識実行中
        private void AutoMicWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // 自動ビーム動作可能にしておく
            isAutoBeamRunning = false;

            // Runs on the UI thread, either from a worker tick or from a click handler's immediate
            // report.
            if (AutoOptNuanceCheck.IsChecked == true)  // 自動遠達用音声認識
            {
                // While listening, the radios are locked and the voice radio plus auto voice image
                // are forced, whatever the driver's beam mode is.
                if (nuance.GetNuanceState() == LISTEN)  // 音声認識実行中
                {
                    // ラジオボタンを隠す
                    OptRadioStack.IsEnabled = false;
                    // 自動設定中メッセージを表示
                    AutoOptMess.Visibility = Visibility.Visible;

                    VoiceRecRadio.IsChecked = true;

                    // 自動遠達モード用音声認識画像
                    MicImg.Source = autoMicVoiceRecImg;

                    // Remembers that listening was seen, so the stop branch below restores the
                    // panel only once per listening period.
                    bListenMode = true;
                }
                else  // 音声認識が停止した
                {
                    // ラジオボタンを制御可能
                    OptRadioStack.IsEnabled = true;
                    // 非表示メッセージ
                    AutoOptMess.Visibility = Visibility.Hidden;

                    // Listen Modeから復帰した時には「Voice ＆ Recognition」にする
                    if (bListenMode == true)
                    {
                        // Example: listening on one tick and stopped on the next sets bListenMode
                        // true and then calls Initialize once, restoring the driver's mode; later
                        // stopped ticks skip it.
                        Initialize();
                    }

                    bListenMode = false;
                }
            }

            // isAutoBeamRunning was reset at the top, so it ends true only if this branch confirms
            // that auto beam is running.
            if (AutoBeamCheck.IsChecked == true)  // 自動遠達
            {
                // Voice recognition takes priority: when the auto voice image was just set,
                // auto-beam handling is skipped for this tick.
                if (MicImg.Source != autoMicVoiceRecImg)  // 自動遠達用音声認識ではない
                {
                    // When auto beam is not running, nothing is re-locked here; the radios stay in
                    // whatever state the earlier code left.
                    if (autoFarBeam.IsAutoBeamRunning() == true)  // 自動遠達動作中
                    {
                        // ラジオボタンを隠す。なくても良いが、
                        // いじられて画面が変化するのは気になるので無効にする
                        OptRadioStack.IsEnabled = false;
                        // 自動設定中メッセージを出しておく
                        AutoOptMess.Visibility = Visibility.Visible;

                        // Must be set before Initialize, which reads it to choose the auto images
                        // and to force normal mode instead of VR.
                        isAutoBeamRunning = true;  // 自動ビームエラー対応

                        // Runs on every tick while auto beam is active, so the radios and image
                        // follow any mode the driver changes automatically.
                        Initialize();  // 画面を再初期化
                    }
                }
            }
        }

        // 自動遠達実行監視スレッド
        private void AutoMicWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // An endless loop with no cancellation check, so RunWorkerAsync is called once and the
            // loop never completes.
            while (true)
            {
                if (load == true)
                {
                    // ReportProgress is called from the worker thread, but the progress handler
                    // runs on the UI thread, so it may touch controls.
                    AutoMicWorker.ReportProgress(0);
                }
                // Sets the polling period: one report about every 1000 ms while loaded.
                Thread.Sleep(1000);
            }
        }
        #endregion
    }
}
