using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Drawing.Imaging;

using CommLibs.Audio;
using CommLibs.Audio.Volume;
using CommLibs.Common;



namespace CommMain.Audio
{
    public partial class SpeakerPanel : System.Windows.Controls.UserControl
    {
        
        #region const values

        // Const S_OK uint values
        private const uint S_OK = 0;

        #endregion

        #region instance fields
        
        // Volume control instance
        private readonly VolumControl vol = new VolumControl(new SpeakerVolume());

        // Brackground worker thread
        private readonly BackgroundWorker worker = new BackgroundWorker();
        
        // True while the slider is moved by the user
        private bool userChange;

        // Load flag
        private bool load;

        // To access the SystemRoot
        private readonly string windir = Environment.GetEnvironmentVariable("windir");

        // Default sound file directory path for Windows XP 
        private readonly string soundFileXP;
        
        // Default sound file directory path for Windows Vista Or Later. 
        private readonly string soundFileVistaOrLater;

        // Default sound file directory
        private readonly string soundDirectory;

        // Current sound file path.
        private string currentSoundFile;
	
        // StringBuilder buffer
        private StringBuilder soundFileBuilder = new StringBuilder(1024);

        // a SoundPlayer instance.
        private SoundPlayer player;

        // a System.Windows.Forms.Timer instance   
        private System.Windows.Forms.Timer timer;
        
        private EventHandler eh;

        // NlsData class instance
        private readonly NlsData nls = new NlsData();

        #endregion

        #region Create instance.
        
        public SpeakerPanel()
        {
            InitializeComponent();

            // The paths depend on the windir environment variable; if it is missing they start
            // with a bare backslash.
            soundFileXP = windir + @"\Media\Windows XP Logon Sound.wav";
            soundFileVistaOrLater = windir + @"\Media\Windows Logon Sound.wav";
            soundDirectory = windir + @"\Media";

            // Check the sound file name.
            if ( DllInvoke.IsSoundFile() )
            {
                // Set current sound file path.

                if ( DllInvoke.GetSoundFile ( soundFileBuilder ) )
                {
                    // The path the library reports as already configured takes precedence over the
                    // built-in defaults.
                    currentSoundFile = soundFileBuilder.ToString();
                }
                else
                {
                    if ( DllInvoke.IsWinXP() )
                    {
                        currentSoundFile = soundFileXP;
                    }
                    else
                    {
                        currentSoundFile = soundFileVistaOrLater;
                    }
                }
            }
            else // Set the default file path
            {
                // No sound file is configured yet, so the default for this Windows version is
                // stored and Play is disabled if storing fails.
                if ( DllInvoke.IsWinXP() )
                {
                    // Set the default sound file path for Windows XP 
                    if ( DllInvoke.SetSoundFile ( soundFileXP ))
                    {
                        currentSoundFile = soundFileXP;
                    }
                    else
                    {
                        PlayTest.IsEnabled = false;
                    }
                }
                else
                {
                    // Set the default sound file path for Windows Vist Or Later.  
                    if ( DllInvoke.SetSoundFile ( soundFileVistaOrLater )) 
                    {
                        currentSoundFile = soundFileVistaOrLater;
                    }
                    else
                    {
                        PlayTest.IsEnabled = false;
                    }
                }
            }
            this.worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
            // Polling starts here, but nothing is queued until Loaded sets the load flag.
            this.worker.RunWorkerAsync();
        }
        #endregion
         
        #region AppStart Loaded event handler.

        // Loaded eventhandler.
        private void UserControl_Loaded(Object sender, RoutedEventArgs e)
        {
            this.load = true;
            // The volume read may enable Play, so Initialize runs afterwards to disable it again
            // when the file is missing.
            this.GetCurrentVolume();
            this.Initialize();
        }
        
        // Check the sound file name & Initialize play button.
        public void Initialize()
        {
            if ( File.Exists( currentSoundFile ) )
            {
                PlayTest.IsEnabled = true;
            }
            else
            {
                PlayTest.IsEnabled = false;
            }
        }
        #endregion

        #region Set current sound volume.

        // Set volume from slider
        private void SpeakerSlider_ValueChanged ( Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // The flag is cleared while the poll writes the system volume into the slider, so only
            // user drags are pushed back to the system.
            if ( !userChange ) return;

            if ( !vol.SetVolume ( (Single) SpeakerSlider.Value))
            {
                SpeakerSlider.IsEnabled = false;
            }
        }
        #endregion

        // Change the load flag to false
        private void UserControl_Unloaded ( Object sender, RoutedEventArgs e)
        {
            this.load = false;
        }

        // Get current volume.
        private void GetCurrentVolume ( )
        {
            if ( vol.GetCurrentVolume() )
            {
                // Clearing the flag first keeps this programmatic Value change from being sent
                // back through SetVolume.
                userChange = false;
                SpeakerSlider.IsEnabled = true;
                PlayTest.IsEnabled = currentSoundFile != null;
                SpeakerSlider.Value = vol.CurrentVolume;
                userChange = true;
            }
            else
            {
                SpeakerSlider.IsEnabled = false;
                PlayTest.IsEnabled = false;
            }
        }
        
        #region BackgroundWorker event handler.
        // Get volume repeatly.
        private void Worker_DoWork ( Object sender, DoWorkEventArgs e)
        {
            // This loop never exits; it only skips work while the panel is unloaded and polls
            // every 100 ms.
            while ( true)
            {
                if ( load )
                {
                    // The worker thread cannot touch the slider directly, so the refresh is queued
                    // on the UI dispatcher at idle priority.
                    SpeakerSlider.Dispatcher.BeginInvoke ( System.Windows.Threading.DispatcherPriority.ApplicationIdle, 
                        (Action) delegate ( )
                        {
                            this.GetCurrentVolume();
                        }
                    );
                }
                Thread.Sleep ( 100 );
            }
        }
        #endregion

        #region Play test button event handler.

        // Test the current sound file
        private void PlayTest_Click ( Object sender, RoutedEventArgs e)
        {
            // Check the sound file name.
            if ( !File.Exists ( currentSoundFile ) )
            {
                PlayTest.IsEnabled = false;
                return;
            }

            // The player of the last click is asked, so a second click stops its sound.
            if ( player != null && player.CurrentStatus )
            {
                player.Stop();
                this.StopTimer();
            }
            else
            {                
                player = new SoundPlayer ( currentSoundFile );
                player.Play();
                this.StartTimer();
            }
        }

        /// <summary>
        /// Runs on each timer tick and restores the Play label once playback has stopped.
        /// </summary>
        private void CheckStopedStatus ( Object obj, EventArgs arg)
        {
            if ( player.StoppedStatus )
            {
                this.StopTimer ();
            }
        }

        private void StartTimer ()
        {
            // Browse stays disabled while a sound plays, so the file cannot change under the
            // running player.
            Browse.IsEnabled = false;
            
            // Create a new Timer instance.
            if ( timer == null )
             {
                timer = new System.Windows.Forms.Timer();
            }
            PlayTest.Content = nls[ "IDS_SOUNDSTOP" ];

            // Set the EventHandler for player stop.
            if ( eh == null )
            {
                eh = new EventHandler ( this.CheckStopedStatus );
            }
            // Removed first, so a start while the timer still runs does not add it twice.
            timer.Tick -= eh;
            timer.Tick += eh;
            // Polls every 500 ms for the end of playback.
            timer.Interval = 500;
            timer.Enabled = true;
        }

        private void StopTimer ()
        {
            Browse.IsEnabled = true;
            PlayTest.Content = nls[ "IDS_SOUNDPALY" ];
            // Assumes StartTimer has already run; the timer field is null until then.
            timer.Enabled = false;
            if ( eh != null ) {
                timer.Tick -= eh;
            }
        }
        #endregion

        #region Browse button event handler
        
        // Browse the sound file.
        private void Browse_Click ( Object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.FileName = "";
            dialog.InitialDirectory = "";
            // Falls back to the dialog's default folder when the Media directory does not exist.
            if ( Directory.Exists( soundDirectory ) )
            {
                dialog.InitialDirectory = soundDirectory;
            }
            dialog.Filter = "Wave Files|*.wav"; 

            if ( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ) 
            {
                currentSoundFile = dialog.FileName;

                // Play is enabled first and then disabled again if the selection cannot be stored.
                PlayTest.IsEnabled = true;

                if ( !DllInvoke.SetSoundFile ( currentSoundFile ) )
                {
                    PlayTest.IsEnabled = false;
                } 
            } 
        }
        #endregion

    }
}
