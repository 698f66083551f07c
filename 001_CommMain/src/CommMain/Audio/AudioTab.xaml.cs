/*
 * Hosts the audio tab as an IAudioTab. Initialize calls Initialize on FarBeamPanel, SpeakerPanel
 * and MicPanel, in that order.
 */
using System.Windows.Controls;

namespace CommMain.Audio
{
    /// <summary>
    /// AudioTab.xaml の相互作用ロジック
    /// </summary>
    public partial class AudioTab : UserControl, CommLibs.Common.IAudioTab
    {
        public AudioTab()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            FarBeamPanel.Initialize();
            SpeakerPanel.Initialize();
            MicPanel.Initialize();
        }
    }
}
