/*
 * Reads and sets the system volume of the default speakers or microphone through the native
 * library, converting between the sliders' 0-100 scale and the device's 0.0-1.0 scale.
 */
using CommLibs.Common;

namespace CommLibs.Audio.Volume
{
    /// <summary>An audio endpoint: the default render or capture device.</summary>
    public abstract class Endpoint
    {
        /// <summary>
        /// Chooses the device that the native volume calls address: true for the microphone, false
        /// for the speakers.
        /// </summary>
        internal abstract bool Capture { get; }
    }

    public class MicVolume : Endpoint
    {
        internal override bool Capture { get { return true; } }
    }

    public class SpeakerVolume : Endpoint
    {
        internal override bool Capture { get { return false; } }
    }

    /// <summary>The system volume of an endpoint on the sliders' 0-100 scale (the device's 0.0-1.0 times 100).</summary>
    public class VolumControl
    {
        private readonly Endpoint endpoint;

        public VolumControl(Endpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        public double CurrentVolume { get; private set; }

        public bool GetCurrentVolume()
        {
            float volume = 0;
            if (DllInvoke.GetEndpointVolume(endpoint.Capture, ref volume) != DllInvoke.S_OK)
                return false;
            // A device value of 0.4567 gives 45.67; when the read fails, CurrentVolume keeps its
            // previous value.
            CurrentVolume = System.Math.Round(volume * 100.0, 2);
            return true;
        }

        public bool SetVolume(float volume)
        {
            // A slider value of 50 is sent as 0.5.
            return DllInvoke.SetEndpointVolume(endpoint.Capture, volume / 100f) == DllInvoke.S_OK;
        }
    }
}
