// Stand-in for the fingerprint reader's SDK: a captured image and the enums that
// BiometricCore.cs names.
namespace Veridis.Biometric
{
    public enum BiometricModality
    {
        Fingerprint
    }

    public enum BiometricDeviceType
    {
        Slap
    }

    public enum BiometricTemplateFormat
    {
        MINEX,
        Veridis3X
    }

    public enum SecurityLevel
    {
        BIO_SECURITY_HIGH,
        BIO_SECURITY_MAXIMUM
    }

    public enum VImageFormat
    {
        WSQ
    }

    public enum Compression
    {
        WSQ_15
    }

    public class BiometricSample
    {
        public int width;

        public int height;

        public byte[] buffer;

        private int resolution;

        private int channels;

        public BiometricSample(int _width, int _height, int _resolution, int _channels, BiometricModality _modality, BiometricDeviceType _deviceType)
        {
            width = _width;
            height = _height;
            resolution = _resolution;
            channels = _channels;
        }

        public int GetResolution()
        {
            return resolution;
        }

        public int GetChannels()
        {
            return channels;
        }

        // No WSQ codec here: the bytes stay the captured image, so they can still be shown.
        public void Convert(VImageFormat _format, Compression _compression)
        {
        }
    }
}
