using CommLibs.Common;

namespace CommLibs.Camera
{
    /// <summary>Camera mute (hide the camera): 1 = hidden, 0 = shown.</summary>
    public class CamMute : DriverSwitch
    {
        public CamMute() : base("CamMute") { }

        /// <summary>Applies the stored mute state to the camera again, at program start.</summary>
        public void UpdateCamMuteStatus()
        {
            uint state = CurrentState;
            if (state == ON || state == OFF)
                Set(state);
        }
    }

    /// <summary>Camera mode: 0 normal, 1 face, 2 desktop.</summary>
    public class CamMode : DriverSwitch
    {
        public const uint NORMAL = 0;
        public const uint FACE = 1;
        public const uint DESK = 2;

        public CamMode() : base("CamMode") { }

        public bool SetNormal() { return Set(NORMAL); }
        public bool SetFace() { return Set(FACE); }
        public bool SetDesk() { return Set(DESK); }
    }

    /// <summary>Automatic camera mute: 1 = on.</summary>
    public class AutoCamMute : DriverSwitch
    {
        public AutoCamMute() : base("AutoCamMute") { }
    }

    /// <summary>The mirror (self-view) program.</summary>
    public class CamMirror : StoredProgram
    {
        public CamMirror() : base("MirrorExePath") { }
    }

    public static class CamInbox
    {
        /// <summary>True when the OS inbox camera driver is in use.</summary>
        public static bool IsInboxUsed() { return DllInvoke.IsFeatureSupport("InboxCamera"); }
    }

    /// <summary>The virtual-camera driver's installer.</summary>
    public class VCamInst
    {
        /// <summary>The installed flag: 1 installed (or kept), 0 removed.</summary>
        public void SetInstalledReg(int installed) { DllInvoke.SetFeatureState("VCamInstalled", (uint)installed); }

        /// <summary>Installs now, or at the next restart, as SetManualInstall chose.</summary>
        public void Install() { DllInvoke.InstallVCam(); }

        /// <summary>Uninstalls now; false when no virtual camera device exists.</summary>
        public bool UnInstall() { return DllInvoke.UnInstallVCam(); }

        public bool LaterRestartUnInstall() { return DllInvoke.SetFeatureState("VCamUninstallPending", 1); }
        public void RestartClear() { DllInvoke.SetFeatureState("VCamUninstallPending", 0); }
    }
}
