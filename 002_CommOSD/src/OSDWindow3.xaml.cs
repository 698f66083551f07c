/*
 * Builds a pop-up panel for camera and microphone settings, showing or hiding each section
 * according to what the camera and audio driver wrappers report as supported, and shrinking
 * RootPanel for each section it removes. With a camera, a background worker loops pulling frames
 * from the CamBitmap singleton and posts each one to the UI thread for drawing, while StartCamera
 * sizes the image from dimensions CamBitmap computes. A second worker, started only when
 * voice-recognition and Nuance support both exist, wakes the UI thread once a second to choose
 * between the automatic-mic message and the manual mic radios. radioState caches the driver's mic
 * mode so re-clicking the selected radio sends nothing to the driver.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using PWMUI;
using CommOSD.Properties;
using CommLibs.Camera;
using CommLibs.Audio;
using Driver = CommLibs.Audio.Driver;
using CommLibs.Common;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;



namespace CommOSD {
	public partial class OSDWindow3 : Window {
		/// <summary>
		/// True only when CamBitmap both initialised and allocated its frame memory; every camera
		/// step in the constructor and Window_Closing is gated on it.
		/// </summary>
		private readonly bool isCamera;
		private readonly BackgroundWorker camWorker = new BackgroundWorker();
		/// <summary>
		/// Set by the frame worker at the start of each pass and cleared by it or by the UI
		/// callback it posts; when false at the end of a pass the worker sleeps 100 ms.
		/// </summary>
		private bool bCreateBitmap;
		private readonly SolidColorBrush gray = new SolidColorBrush(Color.FromArgb(255, 137, 137, 137));
		private readonly SolidColorBrush black = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
		/// <summary>
		/// Created only on the branch where camera mute is supported; CamMuteBtn_Click reads labels
		/// from it.
		/// </summary>
		private NlsData nls;
		private readonly CamMute camMute = new CamMute();
		private readonly CamMode camMode = new CamMode();
		private readonly Skype skype = new Skype();
		private readonly MainExe mainexe = new MainExe();
		/// <summary>
		/// Name of the system-wide mutex probed in the constructor to decide whether TakeSnap
		/// starts enabled.
		/// </summary>
		private static String strSnapShotName = "Communications Utility SnapShot";
		private readonly CamMirror camMirror = new CamMirror();
		/// ----Beam Former
		private const uint BEAM = 1;
		/// <summary>
		/// BEAM above and NORMAL through VR are the mic-mode codes GetFarBeamState returns; ON and
		/// OFF are the state codes compared for mute, Nuance and auto far beam.
		/// </summary>
		private const uint NORMAL = 2;
		private const uint FAR = 3;
		private const uint VR = 4;
		private const uint ON = 1;
		private const uint OFF = 0;
		private readonly Driver.FarBeam farBeam = new Driver.FarBeam();
		/// <summary>
		/// 0xFF matches no mode code, so before the first driver read no radio click is skipped.
		/// </summary>
		private uint radioState = 0xFF;
		/// <summary>
		/// Nuance state that, together with Nuance being ON, counts as automatic mic optimisation
		/// running.
		/// </summary>
		private const uint LISTEN = 1;
		private readonly Driver.AutoFarBeam autoFarBeam = new Driver.AutoFarBeam();
		private readonly Driver.Nuance nuance = new Driver.Nuance();
		/// <summary>
		/// Created and started only when voice-recognition commands and Nuance are both supported;
		/// otherwise it stays null.
		/// </summary>
		private BackgroundWorker AutoMicWorker;
		private DoWorkEventHandler doAutoMicWorker;

		/// <summary>
		/// Heights subtracted from RootPanel when the camera or audio section is collapsed; with
		/// neither present the panel shrinks by 277 + 150 = 427.
		/// </summary>
		private const double CAM_AREA_HEIGHT = 277;
		private const double AUDIO_AREA_HEIGHT = 150;

		/// <summary>
		/// Static, so each new window replaces the reference; the constructor only probes it and
		/// releases it at once.
		/// </summary>
		private static Mutex mutex;
		/// ----Beam Former Fin

		public OSDWindow3() {
			InitializeComponent();
			isCamera = CamBitmap.GetIns().Init();
			if (isCamera) {
				//メモリの確保
				if (!CamBitmap.GetIns().CreateMemory()) {
					isCamera = false;
				}
			}
			// Without the frame memory the camera counts as absent, as in the main window.
			if (isCamera) {
				if (camMute.IsSupport()) {
					nls = new NlsData();
					// ON labels the button with the show text, OFF with the hide text; any other
					// state disables the button.
					if (camMute.CurrentState == ON) {
						CamMuteBtn.Content = nls["IDS_SHOWCAM_WPF"];
					} else if (camMute.CurrentState == OFF) {
						CamMuteBtn.Content = nls["IDS_HIDECAM_WPF"];
					} else {
						CamMuteBtn.IsEnabled = false;
					}
				} else {
					CamMuteBtn.Visibility = System.Windows.Visibility.Collapsed;
				}
				//i-navi環境ではカメラミュートを無効とする
				if (CamInbox.IsInboxUsed()) {
					CamMuteBtn.Visibility = System.Windows.Visibility.Collapsed;
				}

				if (camMode.IsSupport()) {
					// Modes 0, 1 and 2 check the Normal, Face and Desktop radios; any other state
					// disables the whole mode panel.
					if (camMode.CurrentState == 0u) {
						NormalRadio.IsChecked = true;
					} else if (camMode.CurrentState == 1u) {
						FaceRadio.IsChecked = true;
					} else if (camMode.CurrentState == 2u) {
						DesktRadio.IsChecked = true;
					} else {
						CamModePanel.IsEnabled = false;
					}
				} else {
					CamModePanel.Visibility = System.Windows.Visibility.Collapsed;
					Cam_Audio_Space.Height = 20;
				}
				// 撮影ボタン
				mutex = new Mutex(false, strSnapShotName);
				// A zero timeout tests without blocking: a free mutex is released straight away
				// and snapshots are allowed, while one held by another owner leaves the button
				// disabled.
				if (mutex.WaitOne(0, false)) {
					mutex.ReleaseMutex();
					TakeSnap.IsEnabled = true;
				} else {
					TakeSnap.IsEnabled = false;
				}
				// JIの時は顔認識を非表示する
				var sb = new System.Text.StringBuilder(10);
				// When GetBiosID succeeds and the ID equals the literal compared below, the
				// face-mode radio is hidden.
				if (DllInvoke.GetBiosID(sb)) {
					var BiosID = sb.ToString();
					if (BiosID == "JI") {
						FaceRadio.Visibility = System.Windows.Visibility.Collapsed;
					}
				}
				// SizeText then gets the GetRegWidth and GetRegHeight values appended, for example
				// 640 and 480 give "640 X 480".
				ReadyCamera();
				SizeText.Content = SizeText.Content + CamBitmap.GetIns().GetRegWidth().ToString() + " X " + CamBitmap.GetIns().GetRegHeight().ToString();
			} else {
				CameraBorder.Visibility = System.Windows.Visibility.Collapsed;
				RootPanel.Height -= CAM_AREA_HEIGHT;
			}
			// CamMirror
			if (!camMirror.IsSupport()) {
				LaunchMirror.Visibility = System.Windows.Visibility.Collapsed;
			}
			// AudioSetting
			if (farBeam.IsCmdSupport()) {
				// Each unsupported mode hides its radio; the Normal radio goes only when neither
				// beam nor far is supported, and the whole panel when VR is unsupported too.
				if (!farBeam.IsBeamSupport()) {
					OnlyRadio.Visibility = System.Windows.Visibility.Collapsed;
				}
				if (!farBeam.IsFarSupport()) {
					MultRadio.Visibility = System.Windows.Visibility.Collapsed;
				}
				if (!farBeam.IsBeamSupport() && !farBeam.IsFarSupport()) {
					NormalVoipRadio.Visibility = System.Windows.Visibility.Collapsed;
				}
				if (!farBeam.IsVRCommandSupport()) {
					VoiceRecRadio.Visibility = System.Windows.Visibility.Collapsed;
				}
				if (!farBeam.IsBeamSupport() && !farBeam.IsFarSupport() && !farBeam.IsVRCommandSupport()) {
					OptMicPanel.Visibility = System.Windows.Visibility.Collapsed;
				}
				//Nuance
				if (farBeam.IsVRCommandSupport() && nuance.IsSupport()) {
					// The null checks reuse one worker and one handler instance; DoWork is
					// subscribed once per constructor run.
					if (AutoMicWorker == null) {
						AutoMicWorker = new BackgroundWorker();
					}
					if (doAutoMicWorker == null) {
						doAutoMicWorker = AutoMicWorker_DoWork;
					}
					AutoMicWorker.DoWork += doAutoMicWorker;
					AutoMicWorker.ProgressChanged += AutoMicWorker_ProgressChanged;
					AutoMicWorker.WorkerReportsProgress = true;
					AutoMicWorker.RunWorkerAsync();
				}
				// MicRadioState may itself collapse OptMicPanel when the driver reports an unknown
				// mode.
				MicRadioState();
				//Nuance
				autoFarBeam.IsSupport();
				// && binds tighter than ||, so this holds when Nuance is ON and listening, or auto
				// far beam is ON and running; the message then replaces the manual radios.
				if ((nuance.CurrentState == ON) && (nuance.GetNuanceState() == LISTEN) || (autoFarBeam.CurrentState == ON) && (autoFarBeam.IsAutoBeamRunning())) {
					AutoOptMessStack.Visibility = Visibility.Visible;
					OptRadioPanel.Visibility = OptMicText.Visibility = System.Windows.Visibility.Collapsed;
				}
			} else {
				// Without far-beam command support the audio section and its divider are removed.
				MidLine.Visibility = AudioBorder.Visibility = System.Windows.Visibility.Collapsed;
				RootPanel.Height -= AUDIO_AREA_HEIGHT;
			}
			// SkypeLauncher
			if (!skype.IsSupport()) {
				SkypeButton.Visibility = System.Windows.Visibility.Collapsed;
			}
			// SetupManager
			if (!mainexe.IsSupport()) {
				ManageButton.Visibility = System.Windows.Visibility.Collapsed;
			}
			// Negative top margins follow which sections remain: -2 on the footer when both are
			// gone, -2 on audio and -1 on the footer with audio only, -1 on the footer with camera
			// only; with both shown the XAML margins stay.
			if (CameraBorder.Visibility == System.Windows.Visibility.Collapsed && AudioBorder.Visibility == System.Windows.Visibility.Collapsed) {
				Footer.Margin = new System.Windows.Thickness(0, -2, 0, 0);
			}
			if (CameraBorder.Visibility == System.Windows.Visibility.Collapsed && AudioBorder.Visibility == System.Windows.Visibility.Visible) {
				AudioBorder.Margin = new System.Windows.Thickness(0, -2, 0, 0);
				Footer.Margin = new System.Windows.Thickness(0, -1, 0, 0);
			}
			if (CameraBorder.Visibility == System.Windows.Visibility.Visible && AudioBorder.Visibility == System.Windows.Visibility.Collapsed) {
				Footer.Margin = new System.Windows.Thickness(0, -1, 0, 0);
			}
		}
		private void Window_Deactivated(object sender, EventArgs e) {
			// すでに非表示の場合には処理終了
			if (!IsVisible) return;
			Close();
		}
		//フォーム終了イベント
		private void CloseButon_Click(object sender, RoutedEventArgs e) {
			Close();
		}
		
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			//フォームが終了するときにカメラを停止する
			if (isCamera) {
				CamBitmap.GetIns().StopCamera();
			}
		}

		/// ----カメラ制御
		private void ReadyCamera() {
			// The frame worker is started before StartCamera runs on the UI thread.
			camWorker.DoWork += CamWorker_DoWork;
			camWorker.RunWorkerAsync();
			StartCamera(CamBitmap.GetIns().GetRegWidth(), CamBitmap.GetIns().GetRegHeight());
		}
		
		/// <summary>
		/// Runs on a pool thread: each pass asks CamBitmap for the current buffer and, if one is
		/// there, queues drawing into CamImage at ApplicationIdle priority, so frames are drawn
		/// only when the dispatcher has nothing more urgent. A failed buffer fetch leads to a 100
		/// ms pause before the next try; the UI callback also clears the flag when drawing fails.
		/// </summary>
		private void CamWorker_DoWork(object sender, DoWorkEventArgs e) {
			for (;;) {
				bCreateBitmap = true;
				if (CamBitmap.GetIns().GetCurrentBuffer(true)) {
					CamImage.Dispatcher.BeginInvoke(
						DispatcherPriority.ApplicationIdle,
						(Action)(() => {
							if (!CamBitmap.GetIns().CreateBitmapSource(CamImage)) {
								bCreateBitmap = false;
							}
						})
					);
				} else {
					bCreateBitmap = false;
				}
				if (!bCreateBitmap) {
					Thread.Sleep(100);
				}
			}
		}

		//カメラの起動制御
		private void StartCamera(uint regWidth, uint regHeight) {
			// CamBitmap computes the drawn size from CamGrid's size and the requested width and
			// height; the snap buttons shift by the unused width, e.g. a 320-wide grid with a
			// 240-wide image gives gap 80 and a left margin of -60.
			if (CamBitmap.GetIns().StartCamera(CamGrid.Width, CamGrid.Height, regWidth, regHeight)) {
				CamGrid.Background = black;
				AnotherCamText.Visibility = System.Windows.Visibility.Collapsed;
				double gap = CamGrid.Width - CamBitmap.GetIns().CalculatedWidth;
				CamImage.Height = CamBitmap.GetIns().CalculatedHeight;
				CamImage.Width = CamBitmap.GetIns().CalculatedWidth;
				//スナップボタンの配置を調整する
				Thickness snapMargin = new Thickness(-gap + 20, 0, 0, 0);
				CamBtnGrid.Margin = snapMargin;
			} else {
				CamGrid.Background = gray;
				CamImage.Visibility = System.Windows.Visibility.Hidden;
				AnotherCamText.Visibility = System.Windows.Visibility.Visible;
				TakeSnap.IsEnabled = false;
			}
		}

		/// <summary>
		/// Re-runs Init first and does nothing when it fails.
		/// </summary>
		private void ReStartCamera(uint width, uint height) {
			if (!CamBitmap.GetIns().Init())
				return;
			StartCamera(width, height);
		}

		/// ----カメラ制御Fin
		/// 
		///[Start Setting Camera]
		//カメラのMute制御
		private void CamMuteBtn_Click(object sender, RoutedEventArgs e) {
			// On success the label follows the new state; any failure disables the button for the
			// rest of the window's life.
			if (camMute.OnOff()) {
				if (camMute.CurrentState == ON) {
					CamMuteBtn.Content = nls["IDS_SHOWCAM_WPF"];
				} else if (camMute.CurrentState == OFF) {
					CamMuteBtn.Content = nls["IDS_HIDECAM_WPF"];
				} else {
					CamMuteBtn.IsEnabled = false;
				}
			} else {
				CamMuteBtn.IsEnabled = false;
			}
		}
		//スナップショット撮影
		private void TakeSnap_Click(object sender, RoutedEventArgs e) {
			// Size is width × height × 4 plus 100, e.g. 640 × 480 gives 1,228,800 + 100 =
			// 1,228,900.
			int fsize = ((int)CamBitmap.GetIns().GetRegWidth() * (int)CamBitmap.GetIns().GetRegHeight() * 4);
			fsize += 100;
			//スナップ用データの保存
			CamBitmap.GetIns().SaveTempSnapshot(fsize);
			// The camera is stopped before the snapshot program is launched; if stopping fails
			// nothing is launched and the button is left as it was.
			if (!CamBitmap.GetIns().StopCamera()) {
				return;
			}
			try {
				System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
				if (DllInvoke.GetModulePath(sb)) {
					string execstr = sb.ToString();
					// SNAPSHOT_EXE is appended without adding a separator, so the module path must
					// already end with one.
					execstr += CamBitmap.GetIns().SNAPSHOT_EXE;
					Process.Start(execstr);
				} else {
					TakeSnap.IsEnabled = false;
				}
			} catch (Exception) {
				TakeSnap.IsEnabled = false;
			}
			// Once the camera has been stopped the button ends disabled whichever way the launch
			// went.
			TakeSnap.IsEnabled = false;
		}
		//標準モード
		private void NormalRadio_Click(object sender, RoutedEventArgs e) {
			// A failed mode change disables only the clicked radio; the others stay usable.
			if (!camMode.SetNormal()) {
				NormalRadio.IsEnabled = false;
			}
		}
		//フェースモード
		private void FaceRadio_Click(object sender, RoutedEventArgs e) {
			if (!camMode.SetFace()) {
				FaceRadio.IsEnabled = false;
			}
		}
		//デスクトップモード
		private void DesktRadio_Click(object sender, RoutedEventArgs e) {
			if (!camMode.SetDesk()) {
				DesktRadio.IsEnabled = false;
			}
		}
		/// [マイク最適化設定]
		private void MicRadioState() {
			//ラジオボタンの状態に合わせてON
			radioState = 0xFF;
			// The driver's current mode picks the checked radio; an unknown value hides the whole
			// mic option panel.
			radioState = farBeam.GetFarBeamState();
			if (radioState == BEAM) {
				OnlyRadio.IsChecked = true;
			} else if (radioState == NORMAL) {
				NormalVoipRadio.IsChecked = true;
			} else if (radioState == FAR) {
				MultRadio.IsChecked = true;
			} else if (radioState == VR) {
				VoiceRecRadio.IsChecked = true;
			} else {
				OptMicPanel.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		private void OnlyRadio_Click(object sender, RoutedEventArgs e) {
			// Skipped when BEAM is already the cached mode, so re-clicking the checked radio sends
			// nothing to the driver.
			if (radioState != BEAM) {
				if (farBeam.SetBeam()) {
					radioState = BEAM;
				} else {
					// On failure the radios are read again from the driver.
					MicRadioState();
				}
			}
		}

		private void NormalVoipRadio_Click(object sender, RoutedEventArgs e) {
			if (radioState != NORMAL) {
				if (farBeam.SetNormal()) {
					radioState = NORMAL;
				} else {
					// On failure the radios are read again from the driver.
					MicRadioState();
				}
			}
		}

		private void MultRadio_Click(object sender, RoutedEventArgs e) {
			if (radioState != FAR) {
				if (farBeam.SetFar()) {
					radioState = FAR;
				} else {
					// On failure the radios are read again from the driver.
					MicRadioState();
				}
			}
		}

		private void VoiceRecRadio_Click(object sender, RoutedEventArgs e) {
			if (radioState != VR) {
				if (farBeam.SetVR()) {
					radioState = VR;
				} else {
					// On failure the radios are read again from the driver.
					MicRadioState();
				}
			}
		}
		//[End Setting Camera]
		//管理者ツール起動
		private void ManageButton_Click(object sender, RoutedEventArgs e) {
			// Each launcher button is disabled after its first failed Launch.
			if (!mainexe.Launch()) {
				ManageButton.IsEnabled = false;
			}
		}
		//Skypeの起動
		private void SkypeButton_Click(object sender, RoutedEventArgs e) {
			if (!skype.Launch()) {
				SkypeButton.IsEnabled = false;
			}
		}
		// CamMirror launch
		private void LaunchMirror_Click(object sender, RoutedEventArgs e) {
			if (!camMirror.Launch()) {
				LaunchMirror.IsEnabled = false;
			}
		}
		/// <summary>
		/// Runs on the UI thread for each ReportProgress and re-evaluates the constructor's
		/// condition; when automatic optimisation stops, the radios return and are re-read from the
		/// driver, so a mode changed meanwhile is shown.
		/// </summary>
		private void AutoMicWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
			if ((nuance.CurrentState == ON) && (nuance.GetNuanceState() == LISTEN) || (autoFarBeam.CurrentState == ON) && (autoFarBeam.IsAutoBeamRunning())) {
				AutoOptMessStack.Visibility = System.Windows.Visibility.Visible;
				OptRadioPanel.Visibility = OptMicText.Visibility = System.Windows.Visibility.Collapsed;
			} else {
				AutoOptMessStack.Visibility = System.Windows.Visibility.Collapsed;
				OptRadioPanel.Visibility = OptMicText.Visibility = System.Windows.Visibility.Visible;
				MicRadioState();
			}
		}
		//一定間隔で取得（1秒間隔）
		private void AutoMicWorker_DoWork(object sender, DoWorkEventArgs e) {
			// Never returns; BackgroundWorker delivers each ProgressChanged on the context that
			// called RunWorkerAsync, here the UI thread.
			for (; ; ) {
				Thread.Sleep(1000);
				AutoMicWorker.ReportProgress(0);
			}
		}
	}
}
