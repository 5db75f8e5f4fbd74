// Stand-in for GenICamModuleSdk, the GenICam camera SDK (not to be had): the camera controller interfaces,
// their enums and image, the device systems, and the SDK's constants and interception behaviour.
using System;
using System.Drawing;
using JalvinixProductModuleApi.Device;

namespace GenICamModuleSdk.Device
{
    public enum ECameraSettingOption
    {
        Off,
        One,
        Continuous
    }

    public enum ECameraAxis
    {
        X,
        Y
    }

    public enum ECameraDiagonals
    {
        X,
        Y
    }

    public enum ECameraBinningMode
    {
        Sum,
        Average
    }

    public enum EAcquisitionMode
    {
        SingleFrame,
        Continuous
    }

    public class Image
    {
        public Image(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    public interface IGenICamDeviceController : ISpecificDeviceController
    {
        bool Connect(IIpAddressPortPair ipPair);
        void SetAcquireMode(EAcquisitionMode mode);
        void AddOnImageGrabEvent(Action<Bitmap> onImageGrab);
        void OneShot();
        void ContinuousShot();
        void Stop();
        bool IsGrabbing();
        string GetElectronicSerialNumber();
        Image GetImage();
        void SetExposureTime(double exposureTime);
        double GetExposureTime();
        double GetExposureTimeMin();
        double GetExposureTimeMax();
        ECameraSettingOption GetAutoExposure();
        void SetAutoExposure(ECameraSettingOption cameraSettingOption);
        void SetFrameRate(double frameRate);
        double GetFrameRate();
        double GetFrameRateMin();
        double GetFrameRateMax();
        void SetFrameRateEnabled(bool value);
        bool GetFrameRateEnabled();
        void SetAutoGain(ECameraSettingOption cameraSettingOption);
        ECameraSettingOption GetAutoGain();
        void SetGainFactor(double gain);
        double GetGainFactor();
        double GetGainMin();
        double GetGainMax();
        void SetGammaFactor(double gamma);
        double GetGammaFactor();
        double GetGammaMin();
        double GetGammaMax();
        bool GetBinningAllowed();
        void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue);
        int GetBinning(ECameraDiagonals diagonal);
        int GetBinningMin(ECameraDiagonals diagonal);
        int GetBinningMax(ECameraDiagonals diagonal);
        void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode);
        ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal);
        bool GetSubSamplingAllowed();
        void SetSubSampling(ECameraDiagonals diagonal, long subSampling);
        long GetSubSampling(ECameraDiagonals diagonal);
        long GetSubSamplingMin(ECameraDiagonals diagonal);
        long GetSubSamplingMax(ECameraDiagonals diagonal);
        bool GetMirrorAroundAxis(ECameraAxis axis);
        void SetMirrorAroundAxis(ECameraAxis axis, bool mirror);
        void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY);
        void ResetPixelSizeAndOffset();
        int GetWidth();
        int GetWidthMin();
        int GetWidthMax();
        int GetHeight();
        int GetHeightMin();
        int GetHeightMax();
        int GetOffsetX();
        int GetOffsetXMin();
        int GetOffsetY();
        int GetOffsetYMin();
    }

    public interface IGenICamInterceptorController : IGenICamDeviceController
    {
    }
}

namespace GenICamModuleSdk.Device.Systems
{
    /// <summary>
    /// The SDK's camera properties system, that the widget system stands for.
    /// </summary>
    public class CameraPropertiesDeviceSystem
    {
    }

    /// <summary>
    /// The SDK's live view system, that the widget system stands for.
    /// </summary>
    public class LiveViewDeviceSystem
    {
    }
}

namespace GenICamModuleSdk.Utils
{
    public static class GenICamSdkConstants
    {
        public static bool IsDevelopment { get; set; }
    }

    /// <summary>
    /// The SDK's behaviour for the intercepted camera controller; a plain stand-in, as no proxy is made.
    /// </summary>
    public class InterceptionBehavior
    {
    }
}
