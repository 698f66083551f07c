/*
 * Runs an audio settings page with volume sliders and feature controls. Two sliders mirror the
 * default playback and recording device volumes. Checkboxes, radio buttons and links show or
 * change audio features held in registry values, in a helper controller, or in a service that is
 * sent sc.exe control codes. Each control's Loaded handler uses the OS version, registry values
 * and helper results to decide whether it is shown, enabled and checked. Its Click handler writes
 * the new state and disables or hides the control when the write fails. A 100 ms timer, started in
 * Page_Loaded and stopped in Page_Unloaded, keeps re-reading the volumes so the sliders follow
 * changes made elsewhere.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Forms;
using CommImportLibrary;

namespace Communications_Utility
{
    public partial class TabAudioSettings : Page
    {
        // Easy to read constants for enabling and disabling checkbox binaries.
        private const uint CHECK_ON = 0x00000001;
        /// <summary>
        /// Compared against DWORD values read from the registry: 1 means the feature is on and 0
        /// means it is off; any other value disables the checkbox.
        /// </summary>
        private const uint CHECK_OFF = 0x00000000;
        private const uint LINK_ENABLE = 0x00000001;
        private const uint S_OK = 0x00000000;
        private const uint E_FAIL = 0x80004005;
        // Byte arrays for reading and writing to registry
        private readonly byte[] CHECK_ON_BINARY = { 0x01, 0x00, 0x00, 0x00 };
        private readonly byte[] CHECK_OFF_BINARY = { 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// This is a Windows Forms timer, so its Tick runs on the thread that owns the page and
        /// handlers can touch controls directly.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// These are the Win32 predefined handle values for HKEY_CURRENT_USER and
        /// HKEY_LOCAL_MACHINE. They are passed straight to the native registry helpers.
        /// </summary>
        private UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001;
        private UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002;
        public bool bUIUpdateRequest;
        /// <summary>
        /// Holds the KNRWorking value seen on the previous tick, so TickEventHander can detect a
        /// change from 1 to 0.
        /// </summary>
        private uint previousKNRWorking = 0;

        public TabAudioSettings()
        {
            InitializeComponent();
        }

        /**
         * Speaker slider loading. The current speaker volume is read and the
         * slider is set to it as a percentage. If reading the volume does not
         * return successfully (S_OK) the speaker grid and its outline are hidden.
         * Otherwise, they are shown.
         **/
        private void SpeakerVolumeSlider_Loaded(System.Object sender, RoutedEventArgs e)
        {
            // The catch swallows any exception from the native call or the controls. This handler
            // also runs on every timer tick, so a failure must not escape.
            try
            {
                float fCurrSpeakerVolume = 0;
                // A nonzero return means the volume could not be read. In that case the speaker
                // grid and the shared outline are hidden, and the next successful read shows them
                // again.
                if (CommDllClass.GetDefaultAudioPlaybackDeviceVolume(ref fCurrSpeakerVolume) != 0)
                {
                    SpeakerGrid.Visibility = System.Windows.Visibility.Hidden;
                    Speaker_Mic_OutlineGrid.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    SpeakerGrid.Visibility = System.Windows.Visibility.Visible;
                    Speaker_Mic_OutlineGrid.Visibility = System.Windows.Visibility.Visible;//show whole oultine;
                }
                // The device volume is a scalar that is scaled by 100 for the slider, so 0.35
                // becomes 35. Setting Value raises ValueChanged when the value differs, which
                // writes the volume back to the device.
                SpeakerVolumeSlider.Value = fCurrSpeakerVolume * 100;
            }
            catch (Exception)
            {
                // Do Nothing
            }
        }

        /**
         * Speaker slider value change. The speaker volume is set to the slider's
         * percentage; if that fails the speaker grid is disabled.
         **/
        private void SpeakerVolumeSlider_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Reverses the scaling in the Loaded handler, so a slider value of 35 becomes 0.35.
            float fNewSpeakerVolume = (float)(SpeakerVolumeSlider.Value / 100);
            if (CommDllClass.SetDefaultAudioPlaybackDeviceVolume(ref fNewSpeakerVolume) != 0)
            {
                // On failure the grid stays visible but is greyed to half opacity and locked. The
                // next successful write re-enables it.
                SpeakerGrid.IsEnabled = false;
                SpeakerGrid.Opacity = 0.5;
            }
            else
            {
                SpeakerGrid.IsEnabled = true;
                SpeakerGrid.Opacity = 1;
            }
        }

        /**
         * Microphone slider loading control. Acts the same way as the speaker
         * control except for the microphone.
         **/
        private void MicrophoneVolumeSlider_Loaded(System.Object sender, RoutedEventArgs e)
        {
            float fCurrMicrophoneVolume = 0;
            // Unlike the speaker path, this read has no try/catch, so an exception from the helper
            // reaches the caller. A failed read hides only the slider grid, not the shared
            // outline.
            if (CommDllClass.GetDefaultAudioRecordingDeviceVolume(ref fCurrMicrophoneVolume) != 0)
            {
                MicTextSliderGrid.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                MicTextSliderGrid.Visibility = System.Windows.Visibility.Visible;
            }
            MicrophoneVolumeSlider.Value = fCurrMicrophoneVolume * 100;
        }

        /**
         * Microphone slider change value control. Basically the same as the
         * speaker control.
         **/
        private void MicrophoneVolumeSlider_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float fNewMicrophoneVolume = (float)(MicrophoneVolumeSlider.Value / 100);
            if (CommDllClass.SetDefaultAudioRecordingDeviceVolume(ref fNewMicrophoneVolume) != 0)
            {
                MicTextSliderGrid.IsEnabled = false;
                MicTextSliderGrid.Opacity = 0.5;
            }
            else
            {
                MicTextSliderGrid.IsEnabled = true;
                MicTextSliderGrid.Opacity = 1;
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps exactly one subscription when the page
            // is loaded again after being unloaded.
            timer.Tick -= new EventHandler(TickEventHander);
            timer.Tick += new EventHandler(TickEventHander);
            timer.Interval = 100;
            timer.Enabled = true;
            // Makes one keyboard arrow step move the microphone volume by one percent.
            MicrophoneVolumeSlider.SmallChange = 1.0;
        }

        public void TickEventHander(object sender, EventArgs e)
        {
            // The speaker slider is re-read on every tick, so volume changes made outside the page
            // appear within about 100 ms.
            SpeakerVolumeSlider_Loaded(sender, null);

            uint dwValue = 0;
            bool bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\services\EVRITRA.TPKNRSVC\Parameters", "KNRWorking", ref dwValue);
            // This catches the tick where KNRWorking drops from 1 to 0. The slider's current value
            // is then written back to the microphone. For example, with readings 1, 1, 0, the
            // write happens on the third tick.
            if (bRetVal && previousKNRWorking == 1 && dwValue == 0)
            {
                MicrophoneVolumeSlider_ValueChanged(this, null);
            }
            //Move slider to current value when KNR should work, but the slider is umovable. 
            if (!bRetVal || dwValue != 1)
            {
                MicrophoneVolumeSlider_Loaded(sender, null);
            }

            // A failed read leaves dwValue at 0, so it is stored as 0 and cannot trigger the
            // falling-edge write on the next tick.
            previousKNRWorking = dwValue;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disable Timer when user leaves Audio tab.
            timer.Enabled = false;
        }

        /**
         * When the check box for lower microphone volume is loaded, read the
         * assigned value from the registry and check the box accordingly
         * (CHECK_ON or CHECK_OFF). If reading the registry fails, the check box
         * will simply disable itself.
         **/
        private void LowerMicrophoneCheck_Loaded(System.Object sender, RoutedEventArgs e)
        {
            // Hidden below OS version 62. This check comes before the helper and registry calls,
            // so they are never made on such systems.
            if (CommOSVersionClass.GetOSVersion() < 62)
            {
                LowerMicrophoneCheck.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            // The support check makes this box and the key suppression box mutually exclusive.
            // This one is hidden when the check returns 1, and KeySupressionCheckLoad hides the
            // other whenever it does not return 1.
            AudioController Controller = new AudioController();

            // Check for FortemediaSupport
            if (Controller.GetFortemediaSupport() == 1)
            {
                LowerMicrophoneCheck.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            uint dwValue = 0;
            bool bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\services\EVRITRA.TPKNRSVC\Parameters", "CurrentState", ref dwValue);
            if (!bRetVal)
            {
                LowerMicrophoneCheck.IsEnabled = false;
                return;
            }

            if (dwValue == CHECK_ON)
                LowerMicrophoneCheck.IsChecked = true;
            else if (dwValue == CHECK_OFF)
                LowerMicrophoneCheck.IsChecked = false;
            else
                LowerMicrophoneCheck.IsEnabled = false;
        }

        /**
         * When the check box is clicked determine the value returned (true or
         * false as per the gui) and send the matching control codes to the
         * service. Again, as with all the checkboxes, it will disable itself on
         * failure.
         **/
        private void LowerMicrophoneCheck_Click(object sender, RoutedEventArgs e)
        {
            uint dwValue = 0;
            // The registry read works here only as a check that the service's Parameters key can
            // be read. The value itself is not used, because the box's new checked state decides
            // which codes are sent.
            bool bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\services\EVRITRA.TPKNRSVC\Parameters", "CurrentState", ref dwValue);
            if (!bRetVal)
            {
                LowerMicrophoneCheck.IsEnabled = false;
                return;
            }

            if (LowerMicrophoneCheck.IsChecked == true)
            {
                try
                {
                    // sc.exe control sends a user-defined control code to the service.
                    // Process.Start is not waited on, so only a failure to start sc.exe is caught.
                    // Whether the service accepted the code is not checked.
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.FileName = "sc.exe";

                    // +1
                    psi.Arguments = "control EVRITRA.TPKNRSVC 129";
                    // Turning the feature on sends two codes in this order, 129 then 134. Turning
                    // it off sends only 130.
                    using (Process.Start(psi)) { }

                    // +2
                    psi.Arguments = "control EVRITRA.TPKNRSVC 134";
                    using (Process.Start(psi)) { }
                }
                catch (Exception)
                {
                    LowerMicrophoneCheck.IsEnabled = false;
                    return;
                }
            }
            else if (LowerMicrophoneCheck.IsChecked == false)
            {
                try
                {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.FileName = "sc.exe";
                    psi.Arguments = "control EVRITRA.TPKNRSVC 130";
                    using (Process.Start(psi)) { }
                }
                catch (Exception)
                {
                    LowerMicrophoneCheck.IsEnabled = false;
                    return;
                }
            }
            else
            {
                // IsChecked is null only for a three-state box in its indeterminate state. That
                // state is treated as a failure.
                LowerMicrophoneCheck.IsEnabled = false;
                return;
            }
        }

        /// <summary>
        /// The body is a separate method so RedrawUI can run the same check again without event
        /// arguments.
        /// </summary>
        private void KeySuppressionCheck_Loaded(System.Object sender, RoutedEventArgs e)
        {
            KeySupressionCheckLoad();
        }

        private void KeySupressionCheckLoad()
        {
            // The threshold here is 61, lower than the 62 used by the other feature checks. When
            // the box is hidden, the grid that contains it is hidden too.
            if (CommOSVersionClass.GetOSVersion() < 61)
            {
                LowerMic_KeySpressGrid.Visibility = Visibility.Hidden;
                KeySuppressionCheck.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            AudioController Controller = new AudioController();

            // Check for FortemediaSupport
            if (Controller.GetFortemediaSupport() != 1)
            {
                LowerMic_KeySpressGrid.Visibility = Visibility.Hidden;
                KeySuppressionCheck.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            // The argument string, including its leading space, is passed to the helper as
            // written. An exit code of 0 leaves the box unchecked, 1 checks it, and any other code
            // hides the section.
            int iExitcode = Controller.GetExitcode(" kn");
            if (iExitcode == 0)
                KeySuppressionCheck.IsChecked = false;
            else if (iExitcode == 1)
                KeySuppressionCheck.IsChecked = true;
            else
            {
                LowerMic_KeySpressGrid.Visibility = Visibility.Hidden;
                KeySuppressionCheck.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void KeySuppressionCheck_Click(object sender, RoutedEventArgs e)
        {
            AudioController Controller = new AudioController();
            // The nullable checked state is handed to the helper as is. Any result other than 1
            // hides the whole section, not just the box.
            if (Controller.SetFortemediaFunction(KeySuppressionCheck.IsChecked, "kn") != 1)
            {
                LowerMic_KeySpressGrid.Visibility = Visibility.Hidden;
                KeySuppressionCheck.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /**
          * Redraw the UI when Re-Choose the machine type by current location. 
          */
        public void RedrawUI()
        {

            // For Microphone Radio Button must have OnlyMyVoice Mulite Voice Radio Button
            if (OnlyMyVoiceRadio.IsLoaded == true && MultVoiceRadio.IsLoaded == true)
            {
                // Both radio buttons must already be loaded, because the helper changes them and
                // their images together. Before that point, the radio buttons' own Loaded handler
                // does the first setup.
                CommAudioStaticClass.LoadVoiceRadioButton(OptimizeMicrophoneText, MultVoiceRadio, OnlyMyVoiceRadio, MultVoiceImage, OnlMyVoiceImage);
            }
            // The box is refreshed only if it is already loaded. Otherwise its Loaded handler runs
            // the same check later.
            if (KeySuppressionCheck.IsLoaded == true)
                KeySupressionCheckLoad();
        }

        private void OnlyMyVoiceRadio_Loaded(object sender, RoutedEventArgs e)
        {
            CommAudioStaticClass.LoadVoiceRadioButton(OptimizeMicrophoneText, MultVoiceRadio, OnlyMyVoiceRadio, MultVoiceImage, OnlMyVoiceImage);
        }
        private void OnlyMyVoiceRadio_Click(object sender, RoutedEventArgs e)
        {
            // Both radio Click handlers make the same call. The helper works out the choice from
            // the buttons' checked states, not from which button raised the event.
            CommAudioStaticClass.SetVoiceRadio(MultVoiceRadio, OnlyMyVoiceRadio, MultVoiceImage, OnlMyVoiceImage);
        }

        private void MultVoiceRadio_Click(object sender, RoutedEventArgs e)
        {
            CommAudioStaticClass.SetVoiceRadio(MultVoiceRadio, OnlyMyVoiceRadio, MultVoiceImage, OnlMyVoiceImage);
        }

        private void OnlyMyVoiceImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking an image checks its radio button first, then runs the same update as a
            // direct click on that button.
            OnlyMyVoiceRadio.IsChecked = true;
            CommAudioStaticClass.SetVoiceRadio(MultVoiceRadio, OnlyMyVoiceRadio, MultVoiceImage, OnlMyVoiceImage);
        }

        private void MultVoiceImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MultVoiceRadio.IsChecked = true;
            CommAudioStaticClass.SetVoiceRadio(MultVoiceRadio, OnlyMyVoiceRadio, MultVoiceImage, OnlMyVoiceImage);
        }



        /**
         * When the tablet check box is loaded read the registry value and check
         * the box accordingly. If the value is missing it is written as checked.
         * Again, as with all the checkboxes, it will disable itself on failure.
         **/
        private void TabletCheck_Loaded(System.Object sender, RoutedEventArgs e)
        {
            // The box is hidden whenever the voice radio buttons are collapsed. It relies on the
            // visibility those buttons already have when this handler runs.
            if (this.OnlyMyVoiceRadio.Visibility == System.Windows.Visibility.Collapsed)
            {
                TabletCheck.Visibility = Visibility.Hidden;
                return;
            }

            String strTabPath = String.Empty;

            // The buffer's capacity is passed in as its size. The helper can then report the
            // actual length through iSize.
            StringBuilder strTemp = new StringBuilder(1024);

            int iSize = strTemp.Capacity;

            // The empty value name reads the key's default value. The box stays hidden unless that
            // value names a directory that exists.
            bool bRetVal = CommDllClass.GetRegistrySZ(HKEY_LOCAL_MACHINE, @"Software\Evritra\Tablet Control\Path", "", strTemp, ref iSize);

            strTabPath = strTemp.ToString();

            if (bRetVal == false || strTabPath == String.Empty || Directory.Exists(strTabPath) == false)
            {

                TabletCheck.Visibility = Visibility.Hidden;

                return;
            }

            // The 0xff fill means that if fewer than four bytes are written, the array matches
            // neither the on nor the off pattern, so the box is disabled instead of showing a
            // wrong state.
            byte[] btDwordCheck = { 0xff, 0xff, 0xff, 0xff };

            bRetVal = CommDllClass.GetRegistryBINARY(HKEY_CURRENT_USER, @"Software\Evritra\TabletControl", "bBeamForming", ref btDwordCheck[0]);
            // When the value cannot be read, the box defaults to checked and the on value is
            // written to the current user's key. The box is disabled only if that write also
            // fails.
            if (!bRetVal)
            {
                TabletCheck.IsChecked = true;
                if (!CommDllClass.SetRegistryValueBINARY(HKEY_CURRENT_USER, @"Software\Evritra\TabletControl", "bBeamForming", ref CHECK_ON_BINARY[0]))
                   
                    TabletCheck.IsEnabled = false;


                return;
            }

            if (btDwordCheck.SequenceEqual(CHECK_ON_BINARY))
            {
                TabletCheck.IsChecked = true;
            }
            else if (btDwordCheck.SequenceEqual(CHECK_OFF_BINARY))
            {
                TabletCheck.IsChecked = false;
            }
            else
            {
                TabletCheck.IsEnabled = false;
            }
        }


        private void TabletCheck_Click(object sender, RoutedEventArgs e)
        {
            byte[] btDwordCheck = { 0xff, 0xff, 0xff, 0xff };

            // As with the other click handlers, this read only checks that the value exists. The
            // old contents are overwritten with the pattern that matches the new checked state.
            bool bRetVal = CommDllClass.GetRegistryBINARY(HKEY_CURRENT_USER, @"Software\Evritra\TabletControl", "bBeamForming", ref btDwordCheck[0]);
            if (!bRetVal)
            {
                TabletCheck.IsEnabled = false;
                return;
            }

            if (TabletCheck.IsChecked == true)
            {
                if (!CommDllClass.SetRegistryValueBINARY(HKEY_CURRENT_USER, @"Software\Evritra\TabletControl", "bBeamForming", ref CHECK_ON_BINARY[0]))
                {
                    TabletCheck.IsEnabled = false;
                    return;
                }
            }
            else if (TabletCheck.IsChecked == false)
            {
                if (!CommDllClass.SetRegistryValueBINARY(HKEY_CURRENT_USER, @"Software\Evritra\TabletControl", "bBeamForming", ref CHECK_OFF_BINARY[0]))
                {
                    TabletCheck.IsEnabled = false;
                    return;
                }
            }
            else
            {
                TabletCheck.IsEnabled = false;
                return;
            }


        }

        private void AutomaticallyOptimizeAudioCheck_Loaded(System.Object sender, RoutedEventArgs e)
        {
            // Both the outer grid and the inner grid are hidden, so no part of this section
            // appears below OS version 62.
            if (CommOSVersionClass.GetOSVersion() < 62)
            {
                Mic_OptimizeAudioGird.Visibility = Visibility.Hidden;
                AutomaticallyOptimizeAudioGrid.Visibility = Visibility.Hidden;
                return;
            }

            AudioController Controller = new AudioController();

            // A helper exit code of 0xFF (255) hides the section. Any other code goes on to the
            // registry check below.
            int iRet = Controller.GetExitcode(" EQSPKR");
            if (iRet == 0xFF)
            {
                Mic_OptimizeAudioGird.Visibility = Visibility.Hidden;
                AutomaticallyOptimizeAudioGrid.Visibility = Visibility.Hidden;
                return;
            }

            uint dwValue = 0;
            // EQCurrentState follows the same pattern as CurrentState: 1 checks the box, 0
            // unchecks it, and anything else or a failed read disables it.
            bool bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\services\EVRITRA.TPKNRSVC\Parameters", "EQCurrentState", ref dwValue);
            if (!bRetVal)
            {
                AutomaticallyOptimizeAudioCheck.IsEnabled = false;
                return;
            }

            if (dwValue == CHECK_ON)
                AutomaticallyOptimizeAudioCheck.IsChecked = true;
            else if (dwValue == CHECK_OFF)
                AutomaticallyOptimizeAudioCheck.IsChecked = false;
            else
                AutomaticallyOptimizeAudioCheck.IsEnabled = false;
        }

        private void AutomaticallyOptimizeAudioCheck_Click(object sender, RoutedEventArgs e)
        {
            uint dwValue = 0;
            bool bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\services\EVRITRA.TPKNRSVC\Parameters", "EQCurrentState", ref dwValue);
            if (!bRetVal)
            {
                AutomaticallyOptimizeAudioCheck.IsEnabled = false;
                return;
            }

            if (AutomaticallyOptimizeAudioCheck.IsChecked == true)
            {
                try
                {
                    // Checking the box sends code 160 and unchecking it sends 161. Both go through
                    // sc.exe, which is not waited on, as in the microphone box handler.
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.FileName = "sc.exe";

                    // +1
                    psi.Arguments = "control EVRITRA.TPKNRSVC 160";
                    using (Process.Start(psi)) { }
                }
                catch (Exception)
                {
                    AutomaticallyOptimizeAudioCheck.IsEnabled = false;
                    return;
                }
            }
            else if (AutomaticallyOptimizeAudioCheck.IsChecked == false)
            {
                try
                {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.FileName = "sc.exe";
                    psi.Arguments = "control EVRITRA.TPKNRSVC 161";
                    using (Process.Start(psi)) { }
                }
                catch (Exception)
                {
                    AutomaticallyOptimizeAudioCheck.IsEnabled = false;
                    return;
                }
            }
            else
            {
                AutomaticallyOptimizeAudioCheck.IsEnabled = false;
                return;
            }
        }

        /**
         * Hyperlink for opening the advanced audio controls window.
         **/
        private void AdvancedAudioSettingsText_Loaded(System.Object sender, RoutedEventArgs e)
        {
            // The link is shown only when the helper's file check succeeds. Otherwise it is hidden
            // for as long as the page stays loaded.
            AudioController Controller = new AudioController();
            if (Controller.CheckCplkeyFile() == false)
                AdvancedAudioSettings.Visibility = Visibility.Hidden;
        }

        private void AdvancedAudioSettingsText_Click()
        {
            AudioController Controller = new AudioController();
            // The helper's 0xFF result counts as failure. The link is then greyed and locked, not
            // hidden.
            if (Controller.StartAdvancedAudio() == 0xFF)
            {
                AdvancedAudioSettingsText.IsEnabled = false;
                AdvancedAudioSettingsText.Opacity = 0.5;
            }
        }

        /**
         * Hyper link for default audio device controller window. Allows the user to 
         * choose the default audio device (speaker or headset, microphone or headset)
         **/
        private void AudioDefaultsSettingsText_Click()
        {
            try
            {
                // Any exception from opening the control panel disables the link. Nothing else on
                // the page changes.
                CommDllClass.OpenMmsysCpl();
            }
            catch
            {
                AudioDefaultsSettingsText.IsEnabled = false;
            }
        }

        /**
         * Hyper link for microphone mute button controller. Allows the user to 
         * launch the soft keys utility when clicked.
         **/
        private void MicrophoneMuteButtonSettings_Loaded(System.Object sender, RoutedEventArgs e)
        {
            // In pre-Win7, this section must be done.
            if (CommOSVersionClass.GetOSVersion() <= 52)
            {
                MicrophoneMuteButtonSettings.Visibility = Visibility.Hidden;
                return;
            }

            // In Win7, check for machinetype
            uint dwValue = 0;
            bool bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SOFTWARE\Evritra\COMMUTIL", "MachineType", ref dwValue);
            // A failed read hides the section just as a MachineType of 1 does.
            if (!bRetVal || dwValue == 1)
            {
                // Only non-cty machine need this gui.
                MicrophoneMuteButtonSettings.Visibility = Visibility.Hidden;
                return;
            }

            // In Win7 and the machine is not a CTY, check for the state of the service.
            bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\services\EVRITRA.MICMUTE\Parameters", "Capability", ref dwValue);
            // dwValue is reused, so it now holds the Capability value, and only exactly 1 lets the
            // section stay visible.
            if (!bRetVal || dwValue != 1)
            {
                MicrophoneMuteButtonSettings.Visibility = Visibility.Hidden;
                return;
            }
            else // Check is service existed
            {
                // Status throws InvalidOperationException if the service is not installed; the
                // section is hidden then too.
                ServiceController sc = new ServiceController("EVRITRA.MICMUTE");
                try
                {
                    // Any state other than Running, such as stopped or paused, hides the section.
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        MicrophoneMuteButtonSettings.Visibility = Visibility.Hidden;
                        return;
                    }
                }
                catch (InvalidOperationException)
                {
                    MicrophoneMuteButtonSettings.Visibility = Visibility.Hidden;
                }
                finally
                {
                    // The finally block disposes the controller on every path, including the
                    // return inside try and the caught exception.
                    sc.Dispose();
                }
            }
        }

        private void MicrophoneMuteButtonSettingsText_Click()
        {
            // Get machines key mute type.
            uint dwValue = 0;
            // Capability is read again at click time. This means a change after the page loaded
            // disables the link instead of sending a code the service may not handle.
            bool bRetVal = CommDllClass.GetRegistryDWORD(HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\services\EVRITRA.MICMUTE\Parameters", "Capability", ref dwValue);
            if (!bRetVal)
            {
                MicrophoneMuteButtonSettingsText.IsEnabled = false;
                return;
            }

            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.FileName = "sc.exe";

                // Only a Capability of 1 has a code to send, namely 129. Any other value disables
                // the link.
                if (dwValue == 1)
                {
                    // +1
                    psi.Arguments = "control EVRITRA.MICMUTE 129";
                    using (Process.Start(psi)) { }
                }
                else
                {
                    MicrophoneMuteButtonSettingsText.IsEnabled = false;
                    return;
                }
            }
            catch (Exception)
            {
                MicrophoneMuteButtonSettingsText.IsEnabled = false;
                return;
            }
        }
    }
}
