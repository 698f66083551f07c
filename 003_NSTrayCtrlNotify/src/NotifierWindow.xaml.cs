/*
 * Handles the popup's buttons and its checkbox. Each dismissing action clears persistWindow and
 * calls ForceHiding, and the host window then shuts the app down once the popup reports hidden.
 * The checkbox writes 1 or 0 to the tray notify state, which the host reads before it re-shows the
 * popup.
 */
using System.Windows;
using CommLibs.Audio.Driver;
using System.Windows.Forms;

using CommLibs.Common;
using NSCUTaskbarNotifier;
using NSTrayCtrlNotify.Properties;

namespace NSTrayCtrlNotify
{
    /// <summary>
    /// Interaction logic for NotifierWindow.xaml
    /// </summary>
    public partial class NotifierWindow : TaskbarNotifier
    {

        public NotifierWindow()
        {
            InitializeComponent();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // The popup is dismissed after this call whatever the call did, since no result from
            // it is checked.
            DllInvoke.SetSkypeVideoToVCam();
            persistWindow = false;
            this.ForceHiding();
        }
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            persistWindow = false;
            this.ForceHiding();
        }

        private void NoShowCheck_Loaded(object sender, RoutedEventArgs e)
        {
            uint bRet = 0;
            DllInvoke.SetTrayNotifyState(bRet);
            if (0 == bRet)
                NoShowCheck.IsChecked = false;
            else
                NoShowCheck.IsChecked = true;
        }

        private void NoShowCheck_Checked(object sender, RoutedEventArgs e)
        {
            // Checking writes 1, which stops the host window from re-showing the popup on later
            // WM_NOTIFY messages.
            DllInvoke.SetTrayNotifyState(1);
        }

        private void NoShowCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking writes 0, which lets the host window re-show the popup on the next
            // WM_NOTIFY.
            DllInvoke.SetTrayNotifyState(0);
        }

        private void btnLaunch_Click(object sender, RoutedEventArgs e)
        {
            // Want to check that communication utility is installed or not before launch
            MainExe mainExe = new MainExe();
            // If the utility is not supported or fails to launch, the button is disabled and the
            // popup stays open, so the user can still close it with the other buttons.
            if (mainExe.IsSupport())
            {
                if (mainExe.Launch())
                {
                    persistWindow = false;
                    this.ForceHiding();
                }
                else
                {
                    btnLaunch.IsEnabled = false;
                }
            }
            else
            {
                btnLaunch.IsEnabled = false;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            persistWindow = false;
            this.ForceHiding();
        }
    }
}
