/*
 * Asks about installing the virtual camera. Yes closes this dialog and then opens the install
 * dialog modally for the same main window, Cancel does nothing in code, and the learn-more link
 * opens a local help page chosen by the installed language.
 */
using System;
using System.IO;
using System.Text;
using CommLibs.Common;
using System.Diagnostics;

namespace CommMain.Camera
{
    public partial class Confirm
    {
        private readonly MainWindow mainWindow;

        public Confirm(MainWindow mainWindow)
        {
            InitializeComponent();

            this.mainWindow = mainWindow;
        }

        // Yesボタンをクリック
        private void YesButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Confirm画面を閉じ、インストール画面を表示
            var dialog = new VirCamInst(mainWindow);
            // Closing first means the install dialog is not stacked over this one.
            this.Close();
            dialog.ShowDialog();
        }

        // Cancelボタンをクリック
        private void CancelButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // 処理なし
        }

        // HLinkTextBlock をクリック
        private void LearnLink_Click()
        {
            var instLang = new StringBuilder(1024);

            // INIレジストリから言語コードを取得する
            if (DllInvoke.GetIniKeyString(instLang))
            {
                // For a language code of EN this looks for CU_EN.htm relative to the current
                // directory. If that file is missing, CU_STRINGS.htm is tried, and if the language
                // lookup fails, nothing opens.
                var fName = "CU_" + instLang + ".htm";
                if (File.Exists(fName))
                {
                    // UseShellExecute opens the page with the program associated with .htm files.
                    Process.Start(new ProcessStartInfo(fName) { UseShellExecute = true });
                    return;
                }

                fName = "CU_STRINGS.htm";
                if (File.Exists(fName))
                {
                    Process.Start(new ProcessStartInfo(fName) { UseShellExecute = true });
                }
            }
        }
    }
}
