/*
 * Shows a live camera preview in a WPF user control, with resolution, contrast, brightness and
 * saturation controls, mute, mode, auto-mute, mirror, virtual camera install and a snapshot
 * launcher. Construction starts a background worker whose loop never ends: it pulls frames from
 * the CamBitmap singleton and draws them on the UI thread while CamStartState is set. Initialize
 * sets that flag, and Unloaded clears it and stops the camera. A named mutex gates the snapshot
 * button, and a one-second timer rechecks it while it is held. The flags bcombo and bslider
 * silence the change handlers while the code itself sets the combo or the sliders, so only user
 * changes reach the device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.ComponentModel;
using DllInvoke = CommLibs.Common.DllInvoke;

using CommLibs.Camera;
using CommLibs.Common;

namespace CommMain.Camera
{
	/// <summary>
	/// Interaction logic for CamTab2.xaml
	/// </summary>
	public partial class CamTab2 : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Name of a system-wide named mutex; Initialize and the timer probe it to decide whether
		/// the snapshot button may be enabled.
		/// </summary>
		private static string strSnapShotName = "Communications Utility SnapShot";

		private readonly BackgroundWorker camWorker = new BackgroundWorker();
		private readonly System.Windows.Media.SolidColorBrush gray = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 137, 137, 137));
		private readonly System.Windows.Media.SolidColorBrush black = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 0x00, 0x00, 0x00));
		/// <summary>
		/// Starts true because the constructor has already started the camera; Loaded restarts the
		/// camera only after an Unloaded has cleared it.
		/// </summary>
		private bool bLoad = true;

		const uint ON = 1;
		const uint OFF = 0;

		/// <summary>
		/// Written by the worker loop and by the drawing lambda it sends to the UI thread; false
		/// makes the worker sleep 100 ms before its next pass.
		/// </summary>
		private bool bCreateBitmap;
		/// <summary>
		/// False while SetCombo or SelectCombo sets the selection, so SizeCombo_SelectionChanged
		/// does not restart the camera for that change.
		/// </summary>
		private bool bcombo;
		/// <summary>
		/// The worker fetches frames only while this is true; set at the end of Initialize and
		/// cleared on Unloaded.
		/// </summary>
		private bool CamStartState { get; set; }
		
		private CommLibs.Camera.CamBoxItems changedSize;

		/// <summary>
		/// False while CamTuneInit writes a slider's value, so the ValueChanged handlers send
		/// nothing to the device.
		/// </summary>
		private bool bslider;
		/// <summary>
		/// Set after the first successful StartCamera so later successful starts skip re-reading
		/// the tuning; a failed start re-reads it every time.
		/// </summary>
		private bool btune;
		private int clMin, clMax, clDelta, clDefault, contrast;
		private int blMin, blMax, blDelta, blDefault, brightness;
		private int slMin, slMax, slDelta, slDefault, saturation;

		private System.Windows.Controls.Slider[] slider;
		int[] lMaxAray;
		int[] lMinAray;
		int[] tunAray;

		/// <summary>
		/// Enabled only while the snapshot mutex could not be taken; TickEventHandler switches it
		/// off once the mutex is free.
		/// </summary>
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		readonly CamMute camMute = new CamMute();
		readonly CamMode camMode = new CamMode();
		readonly AutoCamMute autoCamMute = new AutoCamMute();
		readonly CamMirror camMirror = new CamMirror();
		readonly MainWindow mainWindow;
		static System.Threading.Mutex mutex;
		private System.EventHandler eh;
		
		/// <summary>
		/// True after the last StartCamera failed; it keeps the mutex checks from enabling the
		/// snapshot button.
		/// </summary>
		private bool bUsingCam = false;

		/// <summary>
		/// アプリケーションのリソース読み込み用インスタンス
		/// </summary>
		private CommLibs.Common.NlsData nls;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CamTab2(MainWindow mainWindow)
		{
			this.InitializeComponent();
			this.mainWindow = mainWindow;
			eh = new EventHandler(TickEventHandler);
			timer.Interval = 1000;
			timer.Tick += eh;
			// Runs before the control is loaded, so the worker is already looping and sleeps in
			// 100 ms steps until Initialize sets CamStartState.
			ReadyCamera();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			Initialize();
			if (!bLoad)
			{
				CamBitmap.GetIns().Init();
				StartCamera(CamBitmap.GetIns().GetRegWidth(), CamBitmap.GetIns().GetRegHeight());
			}
			bLoad = true;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Initialize()
		{
			if (camMute.IsSupport())
			{
				nls = new CommLibs.Common.NlsData();
				// State ON shows the show text and OFF the hide text; any other value disables the
				// button.
				if (camMute.CurrentState == ON)
				{
					this.CamMuteBtn.Content = nls["IDS_SHOWCAM_WPF"];
				}
				else if (camMute.CurrentState == OFF)
				{
					this.CamMuteBtn.Content = nls["IDS_HIDECAM_WPF"];
				}
				else
				{
					this.CamMuteBtn.IsEnabled = false;
				}
			}
			else
			{
				this.CamMuteBtn.Visibility = Visibility.Collapsed;
			}
			if (CamInbox.IsInboxUsed())
			{
				this.CamMuteBtn.Visibility = Visibility.Collapsed;
			}
			// カメラモード
			if (camMode.IsSupport())
			{
				// States 0, 1 and 2 check the normal, face and desk radios; any other value
				// disables the whole panel.
				if (camMode.CurrentState == 0)
				{
					this.NormalRadio.IsChecked = true;
				}
				else if (camMode.CurrentState == 1)
				{
					this.FaceRadio.IsChecked = true;
				}
				else if (camMode.CurrentState == 2)
				{
					this.DesktRadio.IsChecked = true;
				}
				else
				{
					this.CamModePanel.IsEnabled = false;
				}
			}
			else
			{
				this.CamModePanel.Visibility = Visibility.Collapsed;
			}
			// Mutex
			mutex ??= new System.Threading.Mutex(false, strSnapShotName);
			// A zero timeout only probes: a free mutex is taken and released at once, while a held
			// one disables the button and starts the timer to retry each second.
			if (true == mutex.WaitOne(0, false))
			{
				mutex.ReleaseMutex();
				if (!bUsingCam)
				{
					this.TakeSnap.IsEnabled = true;
				}
				this.timer.Enabled = false;
			}
			else
			{
				this.TakeSnap.IsEnabled = false;
				this.timer.Enabled = true;
			}
			// AutoCamMute
			if (autoCamMute.IsSupport())
			{
				AutoCamMuteLoad();
			}
			else
			{
				this.AutoCamMutePane.Visibility = Visibility.Collapsed;
			}
			// MIRROR
			if (!camMirror.IsSupport())
			{
				this.LaunchMirror.Visibility = Visibility.Collapsed;
			}
			// Instantiate Virtual Camera
			if (DllInvoke.IsWin7OrLater())
			{
				// The check box follows whether the camera mode panel was left visible above.
				if (this.CamModePanel.Visibility == Visibility.Visible)
				{
					this.InstVCamCheck.IsChecked = true;
				}
				else
				{
					this.InstVCamCheck.IsChecked = false;
				}
			}
			else
			{
				this.InstVCamPanel.Visibility = Visibility.Collapsed;
			}
			
			// Expander
			if (this.InstVCamPanel.Visibility == Visibility.Collapsed && this.AutoCamMutePane.Visibility == Visibility.Collapsed)
			{
				this.DetailExpander.Visibility = Visibility.Collapsed;
			}

			StringBuilder s = new StringBuilder(10);
			if (DllInvoke.GetBiosID(s))
			{
				string strBIOS = s.ToString();
				// Only this exact BIOS id hides the face radio; a failed query leaves it shown.
				if (strBIOS == "JI")
				{
					this.FaceRadio.Visibility = Visibility.Collapsed;
				}
			}

			CamStartState = true;

			return;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			bLoad = false;
			CamBitmap.GetIns().StopCamera();
			CamStartState = false;
		}

		private void TickEventHandler(Object obj, EventArgs arg)
		{
			if (true == mutex.WaitOne(0, false))
			{
				mutex.ReleaseMutex();
				if (!bUsingCam)
				{
					this.TakeSnap.IsEnabled = true;
				}
				this.timer.Enabled = false;
			}
		}

		private void ReadyCamera()
		{
			// DoWork never completes, so RunWorkerAsync is called only once, here.
			camWorker.DoWork += new DoWorkEventHandler(CamWorker_DoWork);
			camWorker.RunWorkerAsync();

			//Resolution
			SetCombo();

			StartCamera(CamBitmap.GetIns().GetRegWidth(), CamBitmap.GetIns().GetRegHeight());
		}

		private void CamWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			for (; ; )
			{
				// Assumed true before each pass; the callback, which the worker waits for, clears
				// it when a frame is not drawn, so this pass sleeps.
				bCreateBitmap = true;
				if (CamStartState && CamBitmap.GetIns().GetCurrentBuffer(true))
				{
					// Invoke blocks the worker until the lambda has run at ApplicationIdle
					// priority, so at most one draw is pending and the bCreateBitmap test below
					// sees the lambda's result.
					CamImage.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
									new Action(() =>
									{
										// A minimized main window counts as a frame not drawn, so
										// the worker slows to one pass per 100 ms.
										if (mainWindow.WindowState != System.Windows.WindowState.Minimized)
										{
											if (!CamBitmap.GetIns().CreateBitmapSource(CamImage))
											{
												bCreateBitmap = false;
											}
										}
										else
										{
											bCreateBitmap = false;
										}
										return;	//lambda expression
									}));
				}
				else
				{
					bCreateBitmap = false;
				}

				if (!bCreateBitmap)
				{
					// While frames are drawn there is no sleep; the pace then comes from
					// GetCurrentBuffer and the UI thread.
					System.Threading.Thread.Sleep(100);
				}
			}
			
		}

		private void StartCamera(uint regWidth, uint regHeight)
		{
			bool bStartCamera = CamBitmap.GetIns().StartCamera(CamGrid.Width, CamGrid.Height, regWidth, regHeight);
			if (bStartCamera)
			{
				this.CamGrid.Background = black;
				this.AnotherCamText.Visibility = Visibility.Collapsed;
				// On success the image takes the size CamBitmap computed from the grid size and
				// the requested resolution.
				this.CamImage.Height = CamBitmap.GetIns().CalculatedHeight;
				this.CamImage.Width = CamBitmap.GetIns().CalculatedWidth;
				//Tune Check
				if (!btune)
				{
					CamTuneInit();
					btune = true;
				}
				bUsingCam = false;
				this.CamImage.Visibility = Visibility.Visible;
				this.TakeSnap.IsEnabled = true;
				this.SizeCombo.IsEnabled = true;
			}
			else
			{
				// Failure path: gray grid, message text shown, snapshot and size combo disabled,
				// and the sliders re-read from the device.
				this.CamGrid.Background = gray;
				this.CamImage.Visibility = Visibility.Hidden;
				this.AnotherCamText.Visibility = Visibility.Visible;
				this.TakeSnap.IsEnabled = false;
				this.SizeCombo.IsEnabled = false;
				CamTuneInit();
				bUsingCam = true;
			}
		}

		private void ReStartCamera(uint width, uint height)
		{
			// When Init fails the camera stays stopped and the UI is left as it was.
			if (!CamBitmap.GetIns().Init())
			{
				return;
			}
			StartCamera(width, height);
		}

		private void SizeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (bcombo)
			{
				// If stopping fails the new selection stays in the combo while the camera is not
				// restarted.
				if (!CamBitmap.GetIns().StopCamera())
				{
					return;
				}
				this.changedSize = (CommLibs.Camera.CamBoxItems)SizeCombo.SelectedItem;
				ReStartCamera((uint)changedSize.Width, (uint)changedSize.Height);
			}
		}

		private void SetCombo()
		{
			int i;
			// Stays -1 when the registered size is not listed, leaving no selection; for sorted
			// sizes 640x480 and 1280x720 with 1280x720 registered, it becomes 1.
			int nTuningSel = -1;
			i = 0;

			uint regWidth = CamBitmap.GetIns().GetRegWidth();
			uint regHeight = CamBitmap.GetIns().GetRegHeight();
			
			List<CommLibs.Camera.CameraSizeObject> sortedSize = CamBitmap.GetIns().GetSortedSize();
			
			foreach (CommLibs.Camera.CameraSizeObject csize in sortedSize)
			{
				this.SizeCombo.Items.Add(new CommLibs.Camera.CamBoxItems(csize.Width, csize.Height));
				if ((csize.Width == regWidth) && (csize.Height == regHeight))
				{
					nTuningSel = i;
				}
				i++;
			}

			// With a virtual camera device present the panel is hidden, though its items are still
			// filled.
			if (DllInvoke.FindVirtualCameraDevice())
			{
				this.SizePanel.Visibility = Visibility.Collapsed;
			}

			bcombo = false;
			this.SizeCombo.SelectedIndex = nTuningSel;
			bcombo = true;
		}

		private void ContrastSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (bslider)
			{
				// The slider value is truncated to uint; a device error disables only this slider.
				if (DllInvoke.SetContrast((uint)this.ContrastSlider.Value) != CamBitmap.GetIns().S_OK)
				{
					this.ContrastSlider.IsEnabled = false;
				}
			}
		}

		private void BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (bslider)
			{
				if (DllInvoke.SetBrightness((uint)this.BrightnessSlider.Value) != CamBitmap.GetIns().S_OK)
				{
					this.BrightnessSlider.IsEnabled = false;
				}
			}
		}

		private void SaturationSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (bslider)
			{
				if (DllInvoke.SetSaturation((uint)this.SaturationSlider.Value) != CamBitmap.GetIns().S_OK)
				{
					this.SaturationSlider.IsEnabled = false;
				}
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			// Each Init call refreshes that setting's range, default and current fields; with
			// bslider true, setting Value goes through ValueChanged and writes the default to the
			// device. A failing query disables the button, but the other settings are still reset.
			if (CamBitmap.GetIns().ContrastInit(ref clMin, ref clMax, ref clDelta, ref clDefault, ref contrast))
			{
				this.ContrastSlider.Value = clDefault;
			}
			else
			{
				this.ResetButton.IsEnabled = false;
			}
			if (CamBitmap.GetIns().BrightnessInit(ref blMin, ref blMax, ref blDelta, ref blDefault, ref brightness))
			{
				this.BrightnessSlider.Value = blDefault;
			}
			else
			{
				this.ResetButton.IsEnabled = false;
			}
			if (CamBitmap.GetIns().SaturationInit(ref slMin, ref slMax, ref slDelta, ref slDefault, ref saturation))
			{
				this.SaturationSlider.Value = slDefault;
			}
			else
			{
				this.ResetButton.IsEnabled = false;
			}
		}

		/// <summary>
		/// Camera Tuning Init
		/// </summary>
		private void CamTuneInit()
		{
			// A failed query disables its slider, but the loop below still sets that slider's
			// range and value from the fields.
			if (!CamBitmap.GetIns().ContrastInit(ref clMin, ref clMax, ref clDelta, ref clDefault, ref contrast))
			{
				this.ContrastSlider.IsEnabled = false;
			}
			if (!CamBitmap.GetIns().BrightnessInit(ref blMin, ref blMax, ref blDelta, ref blDefault, ref brightness))
			{
				this.BrightnessSlider.IsEnabled = false;
			}
			if (!CamBitmap.GetIns().SaturationInit(ref slMin, ref slMax, ref slDelta, ref slDefault, ref saturation))
			{
				this.SaturationSlider.IsEnabled = false;
			}

			/* 残りのＧＵＩオブジェクトに対して設定*/
		    slider   = new System.Windows.Controls.Slider[] { this.ContrastSlider, this.BrightnessSlider, this.SaturationSlider };
		    // Parallel to slider: index 0 contrast, 1 brightness, 2 saturation.
		    lMaxAray = new int[] { clMax, blMax, slMax };
		    lMinAray = new int[] { clMin, blMin, slMin };
		    tunAray  = new int[] { contrast, brightness, saturation };

		    int i;
		    for (i = 0; i < slider.Length; i++)
			{
				slider[i].Visibility = Visibility.Hidden;
				slider[i].Maximum = lMaxAray[i];
				slider[i].Minimum = lMinAray[i];
				// Cleared around Value only, so restoring the device's current value is not
				// written back to it.
				bslider = false;
				slider[i].Value = tunAray[i];
				bslider = true;
				slider[i].Visibility = Visibility.Visible;
			}
		}

		private void CamMuteBtn_Click(object sender, RoutedEventArgs e)
		{
			// A failed toggle disables the button; a successful one relabels it by the rules in
			// Initialize.
			if (camMute.OnOff())
			{
				if (camMute.CurrentState == ON)
				{
					this.CamMuteBtn.Content = nls["IDS_SHOWCAM_WPF"];
				}
				else if (camMute.CurrentState == OFF)
				{
					this.CamMuteBtn.Content = nls["IDS_HIDECAM_WPF"];
				}
				else
				{
					this.CamMuteBtn.IsEnabled = false;
				}
			}
			else
			{
				this.CamMuteBtn.IsEnabled = false;
			}
		}

		private void TakeSnap_Click(object sender, RoutedEventArgs e)
		{
			// Without a selection (registered size not listed) the registered size, at which the
			// camera runs, is taken.
			this.changedSize = (CommLibs.Camera.CamBoxItems)SizeCombo.SelectedItem ?? new CommLibs.Camera.CamBoxItems(CamBitmap.GetIns().GetRegWidth(), CamBitmap.GetIns().GetRegHeight());
			// For 640 x 480 this gives 640*480*4+100 = 1,228,900.
			int nBuffSize = changedSize.Width * changedSize.Height * 4 + 100;

			CamBitmap.GetIns().SaveTempSnapshot(nBuffSize);

			// Saved before stopping; if the stop fails, no snapshot program is started and the
			// camera is left as it is.
			if (!CamBitmap.GetIns().StopCamera())
			{
				return;
			}

			try
			{
				StringBuilder sModulePath = new StringBuilder(1024);
				if (DllInvoke.GetModulePath(sModulePath))
				{
					// Module path and SNAPSHOT_EXE are joined directly, with no separator added.
					string strPath = sModulePath.ToString() + CamBitmap.GetIns().SNAPSHOT_EXE;
					// The window is disabled and pending UI work is run before WaitForExit, which
					// blocks the UI thread until the snapshot process ends.
					mainWindow.IsEnabled = false;
					CommLibs.Common.HandleEvents.DoEvents();
					Process snapshot = System.Diagnostics.Process.Start(strPath);
					snapshot.WaitForExit();
					snapshot.Close();
					snapshot.Dispose();
					Thread.Sleep(100);
					CommLibs.Common.HandleEvents.DoEvents();
					mainWindow.IsEnabled = true;
					this.TakeSnap.IsEnabled = true;
				}
				else
				{
					this.TakeSnap.IsEnabled = false;
				}
			}
			catch (Exception)
			{
				// Any exception re-enables the main window but leaves the snapshot button
				// disabled.
				mainWindow.IsEnabled = true;
				this.TakeSnap.IsEnabled = false;
			}
			// Aligns the combo with the registered size without firing its handler, so the restart
			// below is the only one.
			SelectCombo();
			ReStartCamera(CamBitmap.GetIns().GetRegWidth(), CamBitmap.GetIns().GetRegHeight());
		}

		private void SelectCombo()
		{
			// Matches only when an item's text has this form, e.g. "1280 X 720"; with no match the
			// selection is left unchanged.
			string selectItem = CamBitmap.GetIns().GetRegWidth() + " X " + CamBitmap.GetIns().GetRegHeight();
			for (int i = 0; i < SizeCombo.Items.Count; i++)
			{
				if (SizeCombo.Items[i].ToString().CompareTo(selectItem) == 0)
				{
					this.bcombo = false;
					this.SizeCombo.SelectedIndex = i;
					this.bcombo = true;
					return;
				}
			}
			return;
		}

		private void NormalRadio_Click(object sender, RoutedEventArgs e)
		{
			// A failure disables only this radio; the mode state is not re-read.
			if (!camMode.SetNormal())
			{
				this.NormalRadio.IsEnabled = false;
			}
		}

		private void FaceRadio_Click(object sender, RoutedEventArgs e)
		{
			if (!camMode.SetFace())
			{
				this.FaceRadio.IsEnabled = false;
			}
		}

		private void DesktRadio_Click(object sender, RoutedEventArgs e)
		{
			if (!camMode.SetDesk())
			{
				this.DesktRadio.IsEnabled = false;
			}
		}

		private void AutoCamMuteCheck_Click(object sender, RoutedEventArgs e)
		{
			// On success the check box is refreshed from the new state; on failure it is hidden.
			if (autoCamMute.OnOff())
			{
				AutoCamMuteLoad();
			}
			else
			{
				this.AutoCamMuteCheck.Visibility = Visibility.Collapsed;
			}
		}

		private void AutoCamMuteLoad()
		{
			if (autoCamMute.CurrentState == ON)
			{
				this.AutoCamMuteCheck.IsChecked = true;
			}
			else if (autoCamMute.CurrentState == OFF)
			{
				this.AutoCamMuteCheck.IsChecked = false;
			}
			else
			{
				// Hidden when the state is neither ON nor OFF.
				this.AutoCamMuteCheck.Visibility = Visibility.Collapsed;
			}
		}
		
		/// <summary>
		///  Launch Tuning using LaunchSettings2 from the hyper link
		/// </summary>
		private void CamDriverLink_Click()
		{
			// Handle of the window hosting this control, passed to LaunchSettings2.
			HwndSource hwndSource = (System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(this);
			IntPtr hWnd = hwndSource.Handle;

			if (DllInvoke.LaunchSettings2(hWnd) != CamBitmap.GetIns().S_OK)
			{
				this.CamDriverLink.IsEnabled = false;
			}
			// Runs whether the launch succeeded or not, so the sliders show what the device
			// reports now.
			CamTuneInit();
		}

		/// <summary>
		/// ミラー画像の起動
		/// </summary>
		private void LaunchMirror_Click(object sender, RoutedEventArgs e)
		{
			if (!camMirror.Launch())
			{
				// A failed launch disables the mirror button.
				this.LaunchMirror.IsEnabled = false;
			}
		}

		private void InstVCamCheck_Click(object sender, RoutedEventArgs e)
		{
			// IsChecked already holds the new state at Click; neither modal dialog's outcome
			// resets the check box here.
			if (this.InstVCamCheck.IsChecked == true)
			{
				Confirm confirm = new Confirm(mainWindow);
				confirm.ShowDialog();
			}
			else
			{
				VirCamUnInst vCamUnInst = new VirCamUnInst();
				vCamUnInst.ShowDialog();
			}
		}
	}
}
