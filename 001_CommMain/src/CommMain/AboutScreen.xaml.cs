/*
 * Shows an about window that, once loaded, reads a version string from the registry through
 * DllInvoke and appends it after a space to the Version text. A click on the window closes it.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CommLibs.Common;

namespace CommMain.Othres
{
    /// <summary>
    /// Interaction logic for AboutScreen.xaml
    /// </summary>
    public partial class AboutScreen : Window
    {
        public AboutScreen()
        {
            InitializeComponent();       
        }

        private void AboutWindow_Loaded(object sender, RoutedEventArgs e)
        {           
            UIntPtr hiveMachine = (UIntPtr)0x80000002u; // HKEY_LOCAL_MACHINE

            StringBuilder szBuffer = new StringBuilder(1024);
            // The size passed in is the buffer's capacity, 1024 characters.
            int nSize = szBuffer.Capacity; 

            bool bResult = DllInvoke.GetRegistrySZ(hiveMachine,
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{88C6A6D9-324C-46E8-BA87-563D14021442}_is1",
                "DisplayVersion",
                    szBuffer, ref nSize);

            // If the read fails, Version keeps the text it already had.
            if (bResult == true)
            {
                Version.Text += " " + szBuffer;
            }
        }

        private void OnAboutScreenLBtnDown(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Same action as the EventArgs overload, with the signature a mouse-button handler needs.
        /// </summary>
        private void OnAboutScreenLBtnDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
