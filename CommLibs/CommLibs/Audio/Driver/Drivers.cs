using System;
using System.Windows;
using CommLibs.Common;

namespace CommLibs.Audio.Driver
{
    /// <summary>
    /// The microphone pick-up mode: 1 beam (single voice), 2 normal, 3 far (multiple voices),
    /// 4 voice recognition.
    /// </summary>
    public class FarBeam
    {
        public const uint BEAM = 1;
        public const uint NORMAL = 2;
        public const uint FAR = 3;
        public const uint VR = 4;

        public bool IsCmdSupport() { return DllInvoke.IsFeatureSupport("Cmd"); }
        public bool IsBeamSupport() { return IsCmdSupport() && DllInvoke.IsBeamSupport(); }
        public bool IsFarSupport() { return IsCmdSupport() && DllInvoke.IsFeatureSupport("Far"); }
        public bool IsVRCommandSupport() { return IsCmdSupport() && DllInvoke.IsFeatureSupport("VRCommand"); }

        /// <summary>The current mode; 0xFF when the driver gives no answer.</summary>
        public uint GetFarBeamState()
        {
            return IsCmdSupport() ? DriverSwitch.ReadState("FarBeam") : DriverSwitch.UNKNOWN;
        }

        public bool SetBeam() { return IsBeamSupport() && DllInvoke.SetFeatureState("FarBeam", BEAM); }
        /// <summary>Normal is offered only beside beam or far.</summary>
        public bool SetNormal() { return (IsBeamSupport() || IsFarSupport()) && DllInvoke.SetFeatureState("FarBeam", NORMAL); }
        public bool SetFar() { return IsFarSupport() && DllInvoke.SetFeatureState("FarBeam", FAR); }
        public bool SetVR() { return IsVRCommandSupport() && DllInvoke.SetFeatureState("FarBeam", VR); }
    }

    /// <summary>Camera-assisted automatic beam: 1 = on.</summary>
    public class AutoFarBeam : DriverSwitch
    {
        public AutoFarBeam() : base("AutoBeam") { }

        public bool On() { return Set(ON); }
        public void Off() { Set(OFF); }

        /// <summary>The mode that automatic beam has chosen (1 beam, 2 normal, 3 far).</summary>
        public uint GetFarBeamAtomic()
        {
            return ReadState("AutoBeamMode");
        }

        /// <summary>True while automatic beam is on and steering the microphone.</summary>
        public bool IsAutoBeamRunning()
        {
            uint running = 0;
            return CurrentState == ON && DllInvoke.GetFeatureState("AutoBeamRunning", ref running) && running == 1;
        }
    }

    /// <summary>VoIP mode: 1 = on.</summary>
    public class VoipMode : DriverSwitch
    {
        public VoipMode() : base("Voip") { }
    }

    /// <summary>Tablet mode: 1 = on.</summary>
    public class TabletBeam : DriverSwitch
    {
        public TabletBeam() : base("Tablet") { }
    }

    /// <summary>Automatic voice recognition: 1 = enabled; GetNuanceState 1 = listening now.</summary>
    public class Nuance : DriverSwitch
    {
        public Nuance() : base("Nuance") { }

        public uint GetNuanceState()
        {
            uint listen = 0;
            return CurrentState == ON && DllInvoke.GetFeatureState("NuanceListen", ref listen) ? listen : 0;
        }
    }

    /// <summary>Key-sound suppression: 1 = on.</summary>
    public class KeyNoiseSup : DriverSwitch
    {
        public KeyNoiseSup() : base("KeyNoise") { }
    }

    /// <summary>Lowers the microphone volume while other sounds are detected: 1 = on.</summary>
    public class LowMic : DriverSwitch
    {
        private uint previousWorking;

        public LowMic() : base("LowMic") { }

        /// <summary>
        /// Polled while the box is shown. When the driver stops lowering the microphone (working
        /// 1 → 0) the slider's level is written back; while it is not lowering, the slider follows
        /// the system volume.
        /// </summary>
        public void LowMicWork(Action<object, RoutedPropertyChangedEventArgs<double>> sliderChanged, Action refreshVolume)
        {
            uint working = 0;
            bool read = DllInvoke.GetFeatureState("LowMicWorking", ref working);
            if (read && previousWorking == 1 && working == 0 && sliderChanged != null)
                sliderChanged(this, null);
            if ((!read || working != 1) && refreshVolume != null)
                refreshVolume();
            previousWorking = working;
        }
    }
}
