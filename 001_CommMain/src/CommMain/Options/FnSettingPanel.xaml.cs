/*
 * Builds a settings panel for Fn-key behaviour on top of an FnKey object. The constructor runs
 * only once and, when FnKey reports support, rewrites the label text; a "Hotkey" result replaces
 * the label with a row of text pieces and key images. Each Loaded event calls Initialize, which
 * re-reads a per-user registry flag. That flag decides whether the radio group is shown, FnKey
 * decides which options appear, and FnKey.CurrentState decides which one is checked. The radio
 * click handlers pass the choice to FnKey and disable the button whose setter reports failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using CommLibs.Options;
using CommLibs.Common;
using System.Windows.Forms;


using Microsoft.Win32;


namespace CommMain.Options
{
    public partial class FnSettingPanel : System.Windows.Controls.UserControl
    {
        // FnKey class instance
        private readonly FnKey fnKey = new FnKey();

        // NlsData class instance
        private readonly NlsData nls = new NlsData( );

        #region Creat instance
        public FnSettingPanel()
        {
            InitializeComponent();

            // Set Fn key value
            if ( fnKey.IsSupport() ) {
                SetFnKey();
            }
        }
        #endregion

        #region AppStart Loaded event handler.
        // Loaded eventhandler.
        private void UserControl_Loaded ( Object sender, RoutedEventArgs e) {
            this.Initialize();
        }

        // Set the Fn key & lable 
        private void SetFnKey ()
        {
            // Set FnKey text
            FnPress.Text = fnKey.SetFnText( FnPress.Text);
            
           // Only the exact text "Hotkey" returned by SetFnText leads to the image layout; any
           // other text stays visible as returned.
           if (FnPress.Text == "Hotkey")
            {
                // Hide the hotkey text
                FnPress.Visibility = System.Windows.Visibility.Collapsed;
                
                // I use a single image which is collaped 2 images
                // so i have to customize , others use normal images
                NlsData nlsData = new NlsData();
                FnPress.Text = nlsData["IDS_FNLENOVO"];
                // The two image file names inside the localized string mark where images belong;
                // turning both into commas lets Split cut the text into pieces, e.g. "A
                // Fn_Cam_Hphone.png B Fn_Cam.png C" becomes "A ", " B " and " C".
                FnPress.Text = FnPress.Text.Replace("Fn_Cam_Hphone.png", ",");
                FnPress.Text = FnPress.Text.Replace("Fn_Cam.png", ",");

                string[] parts = FnPress.Text.Split(',');

                // Exactly three parts are read, so the localized string has to contain both
                // markers; the pieces then alternate with the classic image and the edge image, in
                // that order.
                TextBlock[] textBlocks = new TextBlock[] {new TextBlock(), new TextBlock(), new TextBlock()};
                for (int i = 0; i < 3; i++)
                    textBlocks[i].Text = parts[i];

                BitmapImage classicBitmap = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/v3-FnF6-Clasic.png"));
                Image classicImage = new Image();
                classicImage.Source = classicBitmap;
                classicImage.Width = 40;
                classicImage.Height = 22;

                BitmapImage edgeBitmap = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/v3-FnF6-Edge.png"));
                Image edgeImage = new Image();
                edgeImage.Source = edgeBitmap;
                edgeImage.Width = 21;
                edgeImage.Height = 21;

                StackPanel keyPanel = new StackPanel();
                keyPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                keyPanel.Children.Add(textBlocks[0]);
                keyPanel.Children.Add(classicImage);
                keyPanel.Children.Add(textBlocks[1]);
                keyPanel.Children.Add(edgeImage);
                keyPanel.Children.Add(textBlocks[2]);
              
                // The new row is appended to fnStack while FnPress stays collapsed, so the row
                // takes the place of the plain label on screen.
                fnStack.Children.Add(keyPanel);
           
            }

        }
        
        // Check the Fn key radio states
        public void Initialize()
        {
            // Collapsed first, so the group stays hidden unless the flag is read without error and
            // equals 1.
            this.FnKyePanel.Visibility = System.Windows.Visibility.Collapsed;

            // Registry.GetValue returns the default 0 when the value name is absent but null when
            // the key itself is absent; unboxing null or a non-integer value throws, and the catch
            // then keeps the panel hidden.
            try
            {
                // Check the fn key manager or hotkey service is in use.
                int hotkeyRunOnce = (int) Registry.GetValue( "HKEY_CURRENT_USER\\SOFTWARE\\EVRITRA\\COMMUTIL", "HotkeyRunOnce", 0 );

                if (hotkeyRunOnce == 1)
                {
                    this.FnKyePanel.Visibility = System.Windows.Visibility.Visible;
                    if (!fnKey.IsCamMuteSupport())
                    {
                        this.ShowHide.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if ( !fnKey.IsSkypeSupport() )
                    {
                        this.Skype.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    
                    // When both optional buttons are hidden, no radio is preset, leaving only Osd
                    // visible and unchecked.
                    if (ShowHide.Visibility != System.Windows.Visibility.Collapsed || Skype.Visibility != System.Windows.Visibility.Collapsed)
                    {
                        // States 1, 2 and 3 map to Osd, ShowHide and Skype; any other value leaves
                        // every radio unchecked.
                        if ( fnKey.CurrentState == 1 ) {
                            Osd.IsChecked = true;
                        }
                        else
                        {
                            if ( fnKey.CurrentState == 2 ) {
                                ShowHide.IsChecked = true;
                            }
                            else
                            {
                                if ( fnKey.CurrentState == 3 ) {
                                    Skype.IsChecked = true;
                                }
                            }
                        }
                    }                 
                }

            }
            catch (Exception )
            {
                this.FnKyePanel.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region Fn key setting
        
        // Check the OSD menu
        private void Osd_Click ( Object sender, RoutedEventArgs e) {
            // A failed setter disables the button, and nothing in this panel enables it again, so
            // that option cannot be retried.
            if ( !fnKey.SetOsd())
            {
                Osd.IsEnabled = false;
            }
        }

        private void ShowHide_Click(object sender, RoutedEventArgs e)
        {
            if (!fnKey.SetCamMute())
            {
                ShowHide.IsEnabled = false;
            }
        }

        // State Skype 
        private void Skype_Click(object sender, RoutedEventArgs e)
        {
            if (!fnKey.SetSkype())
            {
                Skype.IsEnabled = false;
            }
        }
        #endregion

    }
}
