using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommLibs.Common;

namespace CommLibs.Camera
{
    /// <summary>One supported capture size.</summary>
    public class CameraSizeObject
    {
        public CameraSizeObject(uint width, uint height)
        {
            Width = width;
            Height = height;
        }

        public uint Width { get; private set; }
        public uint Height { get; private set; }
    }

    /// <summary>An item of the resolution combo box.</summary>
    public class CamBoxItems
    {
        public CamBoxItems(uint width, uint height)
        {
            Width = (int)width;
            Height = (int)height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public override string ToString()
        {
            return Width + " X " + Height;
        }
    }

    /// <summary>
    /// The camera preview, one instance for the program (GetIns): the frames come from the driver
    /// into the frame memory and are drawn into a WPF Image fitted into its grid.
    /// </summary>
    public class CamBitmap
    {
        private static readonly CamBitmap instance = new CamBitmap();
        private readonly object frameLock = new object();
        private byte[] frame;
        private byte[] spare;
        private uint width;
        private uint height;
        private bool isCamera;

        public readonly uint S_OK = DllInvoke.S_OK;
        public readonly string SNAPSHOT_EXE = @"\SnapShot.exe";

        private CamBitmap() { }

        public static CamBitmap GetIns()
        {
            return instance;
        }

        public double CalculatedWidth { get; private set; }
        public double CalculatedHeight { get; private set; }

        /// <summary>Opens the camera; false when there is none.</summary>
        public bool Init()
        {
            isCamera = DllInvoke.IsCamera();
            return isCamera;
        }

        /// <summary>Creates the frame memory; false without a camera.</summary>
        public bool CreateMemory()
        {
            return isCamera && DllInvoke.SetFeatureState("FrameMemory", 1);
        }

        public uint GetRegWidth() { return GetRegSize("CamRegWidth"); }
        public uint GetRegHeight() { return GetRegSize("CamRegHeight"); }

        private static uint GetRegSize(string name)
        {
            StringBuilder value = new StringBuilder(16);
            uint size;
            return DllInvoke.GetSetting(name, value) && uint.TryParse(value.ToString(), out size) ? size : 0;
        }

        /// <summary>The capture sizes the camera lists, smallest first.</summary>
        public List<CameraSizeObject> GetSortedSize()
        {
            List<CameraSizeObject> sizes = new List<CameraSizeObject>();
            StringBuilder list = new StringBuilder(1024);
            if (DllInvoke.GetSetting("CameraSizes", list))
            {
                foreach (string item in list.ToString().Split(','))
                {
                    string[] wh = item.Split('x');
                    uint w, h;
                    if (wh.Length == 2 && uint.TryParse(wh[0], out w) && uint.TryParse(wh[1], out h))
                        sizes.Add(new CameraSizeObject(w, h));
                }
            }
            sizes.Sort((a, b) => a.Width != b.Width ? a.Width.CompareTo(b.Width) : a.Height.CompareTo(b.Height));
            return sizes;
        }

        /// <summary>
        /// Starts capture at regWidth x regHeight and fits the image into the grid, keeping its
        /// aspect ratio; false when the camera is in use by another application.
        /// </summary>
        public bool StartCamera(double gridWidth, double gridHeight, uint regWidth, uint regHeight)
        {
            if (regWidth == 0 || regHeight == 0 || !DllInvoke.CameraStart(regWidth, regHeight))
                return false;
            double scale = Math.Min(gridWidth / regWidth, gridHeight / regHeight);
            CalculatedWidth = regWidth * scale;
            CalculatedHeight = regHeight * scale;
            lock (frameLock)
            {
                width = regWidth;
                height = regHeight;
                frame = null;
            }
            return true;
        }

        public bool StopCamera()
        {
            return DllInvoke.CameraStop();
        }

        /// <summary>Takes the next frame from the driver; false while none is due.</summary>
        public bool GetCurrentBuffer(bool wait)
        {
            lock (frameLock)
            {
                if (width == 0)
                    return false;
                if (spare == null || spare.Length != width * height * 4)
                    spare = new byte[width * height * 4];
                if (!DllInvoke.CameraGetFrame(spare, width, height))
                    return false;
                byte[] drawn = frame;
                frame = spare;
                spare = drawn;
                return true;
            }
        }

        /// <summary>Draws the current frame into the image.</summary>
        public bool CreateBitmapSource(System.Windows.Controls.Image image)
        {
            lock (frameLock)
            {
                if (frame == null)
                    return false;
                image.Source = BitmapSource.Create((int)width, (int)height, 96, 96, PixelFormats.Bgra32, null, frame, (int)width * 4);
                return true;
            }
        }

        /// <summary>Keeps the current frame (bytes = w*h*4 + 100) for SnapShot.exe.</summary>
        public void SaveTempSnapshot(int bytes)
        {
            lock (frameLock)
            {
                byte[] data = new byte[bytes];
                if (frame != null)
                    Array.Copy(frame, data, Math.Min(frame.Length, bytes));
                DllInvoke.SaveTempSnapshot(data, bytes);
            }
        }

        public bool ContrastInit(ref int min, ref int max, ref int delta, ref int defaultValue, ref int current)
        {
            return DllInvoke.GetCameraRange("Contrast", ref min, ref max, ref delta, ref defaultValue, ref current);
        }

        public bool BrightnessInit(ref int min, ref int max, ref int delta, ref int defaultValue, ref int current)
        {
            return DllInvoke.GetCameraRange("Brightness", ref min, ref max, ref delta, ref defaultValue, ref current);
        }

        public bool SaturationInit(ref int min, ref int max, ref int delta, ref int defaultValue, ref int current)
        {
            return DllInvoke.GetCameraRange("Saturation", ref min, ref max, ref delta, ref defaultValue, ref current);
        }
    }
}
