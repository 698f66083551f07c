/*
 * WPF user control for an audio tab; its Initialize method, required by IAudioTab, initializes the
 * far-beam, speaker and microphone panels in turn.
 */
using CommLibs;
using CommLibs.Common;

using System.Windows;
using System.Windows.Controls;

namespace CommMain.Audio
{
    /// <summary>
    /// AudioTab2.xaml 的交互逻辑
    /// </summary>
    public partial class AudioTab2 : UserControl, CommLibs.Common.IAudioTab
    {
        public AudioTab2()
        {
            // Builds the panels declared in the XAML, which Initialize later uses.
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            this.FarBeamPanel2.Initialize();

            this.SpeakerPanel.Initialize();
            this.MicPanel.Initialize();
        }
    }
}
