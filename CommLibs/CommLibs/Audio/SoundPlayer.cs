using CommLibs.Common;

namespace CommLibs.Audio
{
    /// <summary>Plays a .wav file on the speakers. The state is the device's, so a new player tells whether the last sound still plays.</summary>
    public class SoundPlayer
    {
        private readonly string path;

        public SoundPlayer(string path)
        {
            this.path = path;
        }

        public bool Play() { return DllInvoke.PlaySoundFile(path); }
        public void Stop() { DllInvoke.StopSoundFile(); }
        public bool CurrentStatus { get { return DllInvoke.IsSoundPlaying(); } }
        public bool StoppedStatus { get { return !DllInvoke.IsSoundPlaying(); } }
    }
}
