// Stand-in for the Lync client's Microsoft.Lync.Model API (a host program that is not available here).
// The client's video devices and its active one are lines of a plain state file whose path is the
// environment variable LYNC_STATE: "device=<name>" for each device, "active=<name>" for the active one.
// No file means no client is running.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Lync.Model.Device;

namespace Microsoft.Lync.Model {
    public class LyncClient {
        public DeviceManager DeviceManager { get; private set; }

        public static LyncClient GetClient() {
            string path = Environment.GetEnvironmentVariable("LYNC_STATE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new InvalidOperationException("The Lync client is not running.");
            var devices = new List<VideoDevice>();
            string active = null;
            foreach (string line in File.ReadAllLines(path)) {
                if (line.StartsWith("device="))
                    devices.Add(new VideoDevice(line.Substring(7)));
                else if (line.StartsWith("active="))
                    active = line.Substring(7);
            }
            return new LyncClient { DeviceManager = new DeviceManager(path, devices, devices.Find(d => d.Name == active)) };
        }
    }
}

namespace Microsoft.Lync.Model.Device {
    public class VideoDevice {
        internal VideoDevice(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class DeviceManager {
        readonly string _path;
        VideoDevice _active;

        internal DeviceManager(string path, List<VideoDevice> devices, VideoDevice active) {
            _path = path;
            VideoDevices = devices;
            _active = active;
        }

        public IList<VideoDevice> VideoDevices { get; private set; }

        public VideoDevice ActiveVideoDevice {
            get { return _active; }
            set {
                _active = value;
                var lines = new List<string>();
                foreach (VideoDevice d in VideoDevices)
                    lines.Add("device=" + d.Name);
                if (value != null)
                    lines.Add("active=" + value.Name);
                File.WriteAllLines(_path, lines.ToArray());
            }
        }
    }
}
