/*
 * Opens a compiled help file through the Windows Forms help API, with the Child of wfh as owner;
 * the path is the program folder, then the default-language folder, then COMMUTIL.chm.
 */
using System.Windows;
using System.Windows.Controls;
using CommImportLibrary;

namespace Communications_Utility
{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    public partial class Help : Window
    {
        public Help()
        {
            InitializeComponent();
        }

        public void ShowHelp()
        {
            string szPath = CommGetFilePathClass.SetFilePath();
            string language = CommLanguageClass.GetDefaultLanguage();

            System.Windows.Forms.Help.ShowHelp(wfh.Child, szPath + @"\" + language + @"\COMMUTIL.chm");
        }
    }
}
