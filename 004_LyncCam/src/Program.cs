/*
 * Switches the Lync client's active video device from a virtual camera to a physical one. Main
 * retries GetLyncClient until it fills the shared _lyncClient field. It then scans the video
 * devices once and records in CameraFlags which known names exist. A switch happens only while the
 * virtual camera is active, and each switch is followed by SetLyncCamState(1).
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Device;

namespace LyncCam {
    /// <summary>
    /// One bit per recognised device name; All is 1|2|4|8 = 15.
    /// </summary>
    [Flags]
    internal enum CameraFlags {
        None       = 0,
        Integrated = 1,
        Virtual    = 2,
        Monior     = 4,
        Easy       = 8,
        All        = 15,
    }

    internal class Program {
        [DllImport("CommFunc.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto, SetLastError = false)]
        public static extern bool SetLyncCamState(uint state);

        /// <summary>
        /// Stays null until a GetClient call succeeds.
        /// </summary>
        static LyncClient _lyncClient;

        /// <summary>
        /// Sleeps one second before each attempt so that retries are spaced; any exception from
        /// GetClient yields false.
        /// </summary>
        static bool GetLyncClient() {
            Thread.Sleep(1000);
            try {
                _lyncClient = LyncClient.GetClient();
            }
            catch {
                return false;
            }
            return true;
        }

        static void Main(string[] args) {
            if (args.Length != 1)
                return;
            // Up to 600 one-second attempts, roughly ten minutes, before giving up.
            for (int i = 0; i < 600; i++)
                if (GetLyncClient())
                    break;
            if (_lyncClient == null)
                return;
            // Filled in a first pass, so the target chosen below depends on which cameras exist,
            // not on enumeration order.
            CameraFlags camFlags = CameraFlags.None;
            foreach (var device in _lyncClient.DeviceManager.VideoDevices) {
                if (device.Name == "Integrated Camera")
                    camFlags |= CameraFlags.Integrated;
                if (device.Name == "Camera Plus (VGA Resolution Maximum)")
                    camFlags |= CameraFlags.Virtual;
                if (device.Name == "Lenovo Monitor Integrated Camera")
                    camFlags |= CameraFlags.Monior;
                if (device.Name == "Lenovo EasyCamera")
                    camFlags |= CameraFlags.Easy;
            }
            // Because of the else-if, the integrated camera takes priority over the monitor
            // camera.
            if ((camFlags & CameraFlags.Integrated) != 0) {
                foreach (var device in _lyncClient.DeviceManager.VideoDevices) {
                    if (device.Name == "Integrated Camera" && _lyncClient.DeviceManager.ActiveVideoDevice.Name ==
                        "Camera Plus (VGA Resolution Maximum)") {
                        _lyncClient.DeviceManager.ActiveVideoDevice = (VideoDevice)device;
                        SetLyncCamState(1);
                        break;
                    }
                }
            }
            else if ((camFlags & CameraFlags.Monior) != 0) {
                foreach (var device in _lyncClient.DeviceManager.VideoDevices) {
                    if (device.Name == "Lenovo Monitor Integrated Camera" && _lyncClient.DeviceManager
                            .ActiveVideoDevice.Name == "Camera Plus (VGA Resolution Maximum)") {
                        _lyncClient.DeviceManager.ActiveVideoDevice = (VideoDevice)device;
                        SetLyncCamState(1);
                        break;
                    }
                }
            }
            // Checked independently, but after an earlier switch the active device is no longer
            // the virtual camera, so this cannot switch a second time.
            if ((camFlags & CameraFlags.Easy) != 0) {
                foreach (var device in _lyncClient.DeviceManager.VideoDevices) {
                    if (device.Name == "Lenovo EasyCamera" && _lyncClient.DeviceManager.ActiveVideoDevice.Name ==
                        "Camera Plus (VGA Resolution Maximum)") {
                        _lyncClient.DeviceManager.ActiveVideoDevice = (VideoDevice)device;
                        SetLyncCamState(1);
                        break;
                    }
                }
            }
        }
    }
}
