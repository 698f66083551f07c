using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using CommLibs.Camera;
using CommLibs.Common;

namespace CommMain.Camera
{
	/// <summary>
	/// VirCamInst.xaml 에 대한 상호 작용 논리 파일입니다.
	/// </summary>
	public partial class VirCamInst : Window
	{
		/// <summary>
		/// Both hover fades run on the UI thread through DispatcherTimer ticks every 100 ms.
		/// </summary>
		private readonly VCamInst vCamInst = new VCamInst();
		private readonly DispatcherTimer nowMouseLeaveTimer = new DispatcherTimer();
		private readonly DispatcherTimer latMouseLeaveTimer = new DispatcherTimer();
		private readonly SolidColorBrush black = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
		private readonly SolidColorBrush blue = new SolidColorBrush(Color.FromArgb(255, 0, 102, 204));
		private readonly BitmapImage arrow_default;
		private readonly BitmapImage arrow_mover;
		private readonly MainWindow mainWindow;

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="mainWindow"></param>
		public VirCamInst(MainWindow mainWindow)
		{
			InitializeComponent();

			this.mainWindow = mainWindow;
			arrow_default = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/arrow_default.png"));
			arrow_mover = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/arrow_mover.png"));
			nowMouseLeaveTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
			nowMouseLeaveTimer.Tick += NowMouseLeaveTimer;
			latMouseLeaveTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
			latMouseLeaveTimer.Tick += LatMouseLeaveTimer;
		}

		/// <summary>
		/// Now 버튼에 대한 상호 작용을 처리 작성한다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NowBtn_Click(object sender, RoutedEventArgs e)
		{
			// Both choices are disabled first so a second click cannot start another install
			// before the window closes.
			NowBtn.IsEnabled = false;
			LatBtn.IsEnabled = false;

			if (!DllInvoke.FindVirtualCameraDevice())
			{
				// Now passes 1 and Later passes 0 here, while both write the same installed flag
				// and run the installer.
				DllInvoke.SetManualInstall(1);
				vCamInst.SetInstalledReg(1);
				vCamInst.Install();
			}
			else
				DllInvoke.SendCommUtilOpenMessage();

			Close();
			// Only Now also closes the main window; Later leaves it open.
			mainWindow?.Close();
		}

		/// <summary>
		/// later 버튼에 대한 상호 작용을 처리 작성한다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LatBtn_Click(object sender, RoutedEventArgs e)
		{
			NowBtn.IsEnabled = false;
			LatBtn.IsEnabled = false;

			if (!DllInvoke.FindVirtualCameraDevice())
			{
				DllInvoke.SetManualInstall(0);
				vCamInst.SetInstalledReg(1);
				vCamInst.Install();
			}
			Close();
		}

		#region 마우스 오버, 리프트에 대한 처리
		/// <summary>
		/// 마우스가 Now 버튼에 진입할 경우 처리한다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NowBtn_MouseEnter(object sender, MouseEventArgs e)
		{
			NowMouseInnerFrame.Opacity = 1f;
			// A fade still running from an earlier leave is stopped so it cannot dim the
			// re-entered button.
			nowMouseLeaveTimer.Stop();
			imgNow.Source = arrow_mover;
			AcNow.Foreground = blue;
			nowText.Foreground = blue;
		}

		/// <summary>
		/// 마우스가 Later 버튼에 진입할 경우 처리한다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LatBtn_MouseEnter(object sender, MouseEventArgs e)
		{
			LatMouseInnerFrame.Opacity = 1f;
			latMouseLeaveTimer.Stop();
			imgLater.Source = arrow_mover;
			AcLater.Foreground = blue;
			LatText.Foreground = blue;
		}

		/// <summary>
		/// 마우스가 Now 버튼에서 나갈 때 처리한다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NowBtn_MouseLeave(object sender, MouseEventArgs e)
		{
			nowMouseLeaveTimer.Start();
		}

		/// <summary>
		/// 마우스가 Later 버튼에서 나갈 때 처리한다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LatBtn_MouseLeave(object sender, MouseEventArgs e)
		{
			latMouseLeaveTimer.Start();
		}

		/// <summary>
		/// NowMouseLeaveTimer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NowMouseLeaveTimer(object sender, EventArgs e)
		{
			// Each tick lowers opacity by 0.07 from 1.0: 0.93, 0.86, 0.79, 0.72, 0.65, then 0.58.
			NowMouseInnerFrame.Opacity -= 0.07;

			// The 0.5 to 0.6 band is wider than one step, so a fade from 1.0 reverts colors and
			// arrow exactly once, on the sixth tick at about 600 ms.
			if (NowMouseInnerFrame.Opacity <= 0.6 && NowMouseInnerFrame.Opacity >= 0.5)
			{
				AcNow.Foreground = black;
				nowText.Foreground = black;
				imgNow.Source = arrow_default;
			}

			// The fourteenth tick leaves about 0.02, so the fifteenth tick reaches about -0.05 and
			// stops the fade after about 1.5 s.
			if (NowMouseInnerFrame.Opacity <= 0)
				nowMouseLeaveTimer.Stop();
		}

		/// <summary>
		/// LatMouseLeaveTimer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LatMouseLeaveTimer(object sender, EventArgs e)
		{
			LatMouseInnerFrame.Opacity -= 0.07;

			// This uses the same 0.07 step and 0.5 to 0.6 band as the Now fade, so both buttons
			// revert on the sixth tick.
			if (LatMouseInnerFrame.Opacity <= 0.6 && LatMouseInnerFrame.Opacity >= 0.5)
			{
				AcLater.Foreground = black;
				LatText.Foreground = black;
				imgLater.Source = arrow_default;
			}

			if (LatMouseInnerFrame.Opacity <= 0)
				latMouseLeaveTimer.Stop();
		}
		#endregion
	}
}
