using System.Windows;
using System.Windows.Controls;

using CommLibs;

namespace CommMain.Options
{
	/// <summary>
	/// TrayIconPanel.xaml 에 대한 상호 작용 논리 파일입니다.
	/// </summary>
	public partial class TrayIconPanel : UserControl
	{
		/// <summary>
		/// The stored value is a hide flag, so the two options read it in opposite senses: tray
		/// state 1 means shown, pop-up state 0 means shown.
		/// </summary>
		private enum HIDE { YES = 1, NO = 0 }
		private const int TRAY_ON = (int)HIDE.YES;
		private const int TRAY_OFF = (int)HIDE.NO;
		private const int POP_ON = (int)HIDE.NO;
		private const int POP_OFF = (int)HIDE.YES;

		private readonly CommLibs.Options.PopUp popUp = new CommLibs.Options.PopUp();
		private readonly CommLibs.Options.TrayIcon tray = new CommLibs.Options.TrayIcon();

		public TrayIconPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 유저 컨트롤 로딩 행동에 대한 동작 작성한다.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			Initialize();
		}

		public void Initialize()
		{
			if (tray.IsSupport())
			{
				// Any state other than 0 or 1 leaves the box visible but disabled, since its true
				// setting cannot be shown.
				if (tray.CurrentState == TRAY_ON)
					ShowIcon.IsChecked = true;
				else if (tray.CurrentState == TRAY_OFF)
					ShowIcon.IsChecked = false;
				else
					ShowIcon.IsEnabled = false;
			}
			else
				ShowIcon.Visibility = Visibility.Collapsed;

			if (popUp.IsSupport())
			{
				if (popUp.CurrentState == POP_ON)
					PopWindow.IsChecked = true;
				else if (popUp.CurrentState == POP_OFF)
					PopWindow.IsChecked = false;
				else
					PopWindow.IsEnabled = false;
			}
			else
				PopWindow.Visibility = Visibility.Collapsed;

			// The spacer is dropped only when both options are hidden, so an empty panel takes no
			// height.
			if (ShowIcon.Visibility == Visibility.Collapsed && PopWindow.Visibility == Visibility.Collapsed)
				Space.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// 트레이아이콘 체크박스 클릭이벤트 처리
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ShowIcon_Click(object sender, RoutedEventArgs e)
		{
			// When the toggle fails, the box keeps its clicked check state but is disabled so the
			// user cannot keep toggling it.
			if (!tray.OnOff())
				ShowIcon.IsEnabled = false;
		}

		/// <summary>
		/// 팝업창 체크박스 클릭이벤트 처리
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PopWindow_Click(object sender, RoutedEventArgs e)
		{
			if (!popUp.OnOff())
				PopWindow.IsEnabled = false;
		}
	}
}
