// Stand-in for the fingerprint reader's SDK: one reader that takes each image file copied
// into the captures folder beside the program as a capture.
using System;
using System.Drawing;
using System.IO;
using System.Threading;

namespace Veridis.Biometric
{
    public interface ICaptureListener
    {
        void OnAllDevicesEnumerated();

        void OnBiometricFeatureDetected(IBiometricCaptureDevice device);

        void OnBiometricFeatureLost(IBiometricCaptureDevice device);

        void OnRequestUserRemoval(IBiometricCaptureDevice device);

        void OnImageFrame(IBiometricCaptureDevice device, BiometricSample sample);

        void OnSampleAcquired(IBiometricCaptureDevice device, BiometricSample sample);

        void OnPlug(IBiometricCaptureDevice device);

        void OnUnplug(IBiometricCaptureDevice device);
    }

    public interface IBiometricCaptureDevice
    {
        void StartReader(ICaptureListener _listener);

        void StopReader(ICaptureListener _listener);
    }

    public static class BiometricCapture
    {
        private static CaptureFolderReader reader;

        public static void StartSDK(ICaptureListener _listener)
        {
            reader = new CaptureFolderReader();
            _listener.OnPlug(reader);
            _listener.OnAllDevicesEnumerated();
        }

        public static void StopSDK(ICaptureListener _listener)
        {
            _listener.OnUnplug(reader);
        }
    }

    class CaptureFolderReader : IBiometricCaptureDevice
    {
        private FileSystemWatcher watcher;

        public void StartReader(ICaptureListener _listener)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "captures");
            Directory.CreateDirectory(folder);
            watcher = new FileSystemWatcher(folder);
            watcher.Created += (sender, e) => Capture(_listener, e.FullPath);
            watcher.EnableRaisingEvents = true;
        }

        public void StopReader(ICaptureListener _listener)
        {
            if (watcher != null)
            {
                watcher.Dispose();
                watcher = null;
            }
        }

        private void Capture(ICaptureListener _listener, string _path)
        {
            string ext = Path.GetExtension(_path).ToLowerInvariant();
            if (ext != ".png" && ext != ".bmp" && ext != ".jpg" && ext != ".jpeg")
            {
                return;
            }
            byte[] bytes = ReadWhenWritten(_path);
            // The file is taken, so the same image can be copied in again.
            File.Delete(_path);
            BiometricSample sample;
            using (Image image = Image.FromStream(new MemoryStream(bytes)))
            {
                sample = new BiometricSample(image.Width, image.Height, (int)image.HorizontalResolution,
                    Math.Max(1, Image.GetPixelFormatSize(image.PixelFormat) / 8), BiometricModality.Fingerprint, BiometricDeviceType.Slap);
            }
            sample.buffer = bytes;
            // One capture at a time, as a real reader delivers them.
            lock (this)
            {
                _listener.OnSampleAcquired(this, sample);
            }
        }

        // Created is raised while the copy may still be writing the file.
        private static byte[] ReadWhenWritten(string _path)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return File.ReadAllBytes(_path);
                }
                catch (IOException) when (i < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
