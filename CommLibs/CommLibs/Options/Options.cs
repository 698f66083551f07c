using System.Text;
using CommLibs.Camera;
using CommLibs.Common;

namespace CommLibs.Options
{
    /// <summary>What the Fn (hot) key does: 1 the on-screen display, 2 camera mute, 3 Skype.</summary>
    public class FnKey : ISupport
    {
        public const uint OSD = 1;
        public const uint CAMMUTE = 2;
        public const uint SKYPE = 3;

        public bool IsSupport() { return DllInvoke.IsFeatureSupport("FnKey"); }
        public bool IsCamMuteSupport() { return IsSupport() && new CamMute().IsSupport(); }
        public bool IsSkypeSupport() { return IsSupport() && new Skype().IsSupport(); }

        public uint CurrentState
        {
            get { return DriverSwitch.ReadState("FnKey"); }
        }

        public bool SetOsd() { return IsSupport() && DllInvoke.SetFeatureState("FnKey", OSD); }
        public bool SetCamMute() { return IsCamMuteSupport() && DllInvoke.SetFeatureState("FnKey", CAMMUTE); }
        public bool SetSkype() { return IsSkypeSupport() && DllInvoke.SetFeatureState("FnKey", SKYPE); }

        /// <summary>The label of the Fn key on this PC ("Hotkey" on a PC with the composite key); else the current text.</summary>
        public string SetFnText(string current)
        {
            StringBuilder text = new StringBuilder(1024);
            return DllInvoke.GetSetting("FnKeyText", text) ? text.ToString() : current;
        }
    }

    /// <summary>The pop-up window: its stored flag hides it, so 0 = shown, 1 = hidden.</summary>
    public class PopUp : DriverSwitch
    {
        public PopUp() : base("PopUp") { }
    }

    /// <summary>The tray icon: 1 = shown, 0 = hidden.</summary>
    public class TrayIcon : DriverSwitch
    {
        public TrayIcon() : base("TrayIcon") { }
    }
}
