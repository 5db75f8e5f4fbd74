/*
 * Wraps a GenICamDeviceController built from the given electronics properties and passes every
 * call, property read and argument through to it unchanged, returning its result as is. The class
 * keeps no state beyond that inner controller, so connection, acquisition and camera settings live
 * entirely there. It implements both IGenICamInterceptorController and IGenICamDeviceController,
 * so one instance can be handed to callers of either interface. GenICamRegistrar maps
 * IGenICamInterceptorController to this class with an interface interceptor and a per-resolve
 * lifetime. GenICamDeviceControllerResolver creates one instance per electronics id and stores it
 * in the controller holder.
 */
using System;
using System.Drawing;
using GenICamModuleSdk.Device;
using JalvinixProductModuleApi.Device;
using JalvinixProductModuleApi.Dtos;

namespace GenICamDriverModule.Device
{
    public class GenICamInterceptorController : IGenICamInterceptorController, IGenICamDeviceController
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so the wrapper and its inner controller
        /// share one lifetime.
        /// </summary>
        private readonly IGenICamDeviceController _sourceController;

        /// <summary>
        /// Both properties read the inner controller on each access rather than caching, so they
        /// always show its current values.
        /// </summary>
        public ElectronicProperties ElectronicsType { get => _sourceController.ElectronicsType; }
        public ProductProperties[] ProductTypesList { get => _sourceController.ProductTypesList; }

        /// <summary>
        /// The parameter must stay named electronicsType: GenICamDeviceControllerResolver passes
        /// the value through a Unity ParameterOverride keyed by that name, and a renamed parameter
        /// would leave the override unmatched.
        /// </summary>
        public GenICamInterceptorController(ElectronicProperties electronicsType)
        {
            // Each wrapper creates its own inner controller, so two wrappers for the same
            // electronics never share one controller object.
            _sourceController = new GenICamDeviceController(electronicsType);
        }

        /// <summary>
        /// One of two Connect overloads: this one takes a device port and the other an IP address
        /// and port pair, and each forwards to the inner overload of the same shape.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            return _sourceController.Connect(port);
        }

        public void Disconnect()
        {
            _sourceController.Disconnect();
        }

        public bool IsConnected()
        {
            return _sourceController.IsConnected();
        }

        /// <summary>
        /// The result comes straight from the inner controller; no disconnect or connect is issued
        /// here first.
        /// </summary>
        public bool Reconnect()
        {
            return _sourceController.Reconnect();
        }

        public IProperty[] GetElectronicProperties()
        {
            return _sourceController.GetElectronicProperties();
        }

        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return _sourceController.GetProductProperties(product);
        }

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return _sourceController.GetDeviceErrorsAndWarnings();
        }

        public void ResetErrorFlags()
        {
            _sourceController.ResetErrorFlags();
        }

        public void CleanUpDevice()
        {
            _sourceController.CleanUpDevice();
        }

        public void AssignProducts()
        {
            _sourceController.AssignProducts();
        }

        public bool Connect(IIpAddressPortPair ipPair)
        {
            return _sourceController.Connect(ipPair);
        }

        public void SetAcquireMode(EAcquisitionMode mode)
        {
            _sourceController.SetAcquireMode(mode);
        }

        /// <summary>
        /// LiveViewWidgetViewExecutor subscribes its frame handler here when a widget opens, and
        /// frames then arrive as System.Drawing Bitmap instances from the inner controller.
        /// </summary>
        public void AddOnImageGrabEvent(Action<Bitmap> onImageGrab)
        {
            _sourceController.AddOnImageGrabEvent(onImageGrab);
        }

        /// <summary>
        /// OneShot, ContinuousShot and Stop drive acquisition; the live view uses ContinuousShot to
        /// start or resume, and Stop for pause, stop and widget close.
        /// </summary>
        public void OneShot()
        {
            _sourceController.OneShot();
        }

        public void ContinuousShot()
        {
            _sourceController.ContinuousShot();
        }

        public void Stop()
        {
            _sourceController.Stop();
        }

        public string GetElectronicSerialNumber()
        {
            return _sourceController.GetElectronicSerialNumber();
        }

        public void SetExposureTime(double exposureTime)
        {
            _sourceController.SetExposureTime(exposureTime);
        }

        public double GetExposureTime()
        {
            return _sourceController.GetExposureTime();
        }

        public double GetExposureTimeMin()
        {
            return _sourceController.GetExposureTimeMin();
        }

        public double GetExposureTimeMax()
        {
            return _sourceController.GetExposureTimeMax();
        }

        /// <summary>
        /// The return type is written in full because System.Drawing, imported above, also defines
        /// an Image type, and the short name would be ambiguous.
        /// </summary>
        public GenICamModuleSdk.Device.Image GetImage()
        {
            return _sourceController.GetImage();
        }

        /// <summary>
        /// Width, height and offsets are taken as long here while the matching getters below return
        /// int; the values pass through with no conversion or range check in this class.
        /// </summary>
        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY)
        {
            _sourceController.SetPixelSizeAndOffset(width, height, offsetX, offsetY);
        }

        public void ResetPixelSizeAndOffset()
        {
            _sourceController.ResetPixelSizeAndOffset();
        }

        public ECameraSettingOption GetAutoExposure()
        {
            return _sourceController.GetAutoExposure();
        }

        public void SetAutoExposure(ECameraSettingOption cameraSettingOption)
        {
            _sourceController.SetAutoExposure(cameraSettingOption);
        }

        public bool GetMirrorAroundAxis(ECameraAxis axis)
        {
            return _sourceController.GetMirrorAroundAxis(axis);
        }

        public void SetMirrorAroundAxis(ECameraAxis axis, bool mirror)
        {
            _sourceController.SetMirrorAroundAxis(axis, mirror);
        }

        /// <summary>
        /// Subsampling values are long while the binning values further down are int; both are
        /// chosen per diagonal through ECameraDiagonals.
        /// </summary>
        public long GetSubSampling(ECameraDiagonals diagonal)
        {
            return _sourceController.GetSubSampling(diagonal);
        }

        public void SetSubSampling(ECameraDiagonals diagonal, long subSampling)
        {
            _sourceController.SetSubSampling(diagonal, subSampling);
        }

        public void SetFrameRate(double frameRate)
        {
            _sourceController.SetFrameRate(frameRate);
        }

        public double GetGammaFactor()
        {
            return _sourceController.GetGammaFactor();
        }

        public void SetGammaFactor(double gamma)
        {
            _sourceController.SetGammaFactor(gamma);
        }

        public double GetGainFactor()
        {
            return _sourceController.GetGainFactor();
        }

        public void SetGainFactor(double gain)
        {
            _sourceController.SetGainFactor(gain);
        }

        public double GetFrameRate()
        {
            return _sourceController.GetFrameRate();
        }

        public double GetFrameRateMin()
        {
            return _sourceController.GetFrameRateMin();
        }

        public double GetFrameRateMax()
        {
            return _sourceController.GetFrameRateMax();
        }

        /// <summary>
        /// Only the enable flag is forwarded; how SetFrameRate behaves while it is off is left to
        /// the inner controller.
        /// </summary>
        public void SetFrameRateEnabled(bool value)
        {
            _sourceController.SetFrameRateEnabled(value);
        }

        public bool GetFrameRateEnabled()
        {
            return _sourceController.GetFrameRateEnabled();
        }

        public void SetAutoGain(ECameraSettingOption cameraSettingOption)
        {
            _sourceController.SetAutoGain(cameraSettingOption);
        }

        public ECameraSettingOption GetAutoGain()
        {
            return _sourceController.GetAutoGain();
        }

        public double GetGainMin()
        {
            return _sourceController.GetGainMin();
        }

        public double GetGainMax()
        {
            return _sourceController.GetGainMax();
        }

        public double GetGammaMin()
        {
            return _sourceController.GetGammaMin();
        }

        public double GetGammaMax()
        {
            return _sourceController.GetGammaMax();
        }

        public void SetBinning(ECameraDiagonals diagonal, int binningValue)
        {
            _sourceController.SetBinning(diagonal, binningValue);
        }

        public int GetBinningMin(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinningMin(diagonal);
        }

        public int GetBinningMax(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinningMax(diagonal);
        }

        public void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode)
        {
            _sourceController.SetBinningMode(diagonal, binningMode);
        }

        public ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinningMode(diagonal);
        }

        public int GetBinning(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinning(diagonal);
        }

        /// <summary>
        /// These two flags report whether binning or subsampling is allowed; this class does not
        /// check them before forwarding SetBinning or SetSubSampling.
        /// </summary>
        public bool GetBinningAllowed()
        {
            return _sourceController.GetBinningAllowed();
        }

        public bool GetSubSamplingAllowed()
        {
            return _sourceController.GetSubSamplingAllowed();
        }

        public long GetSubSamplingMin(ECameraDiagonals diagonal)
        {
            return _sourceController.GetSubSamplingMin(diagonal);
        }

        public long GetSubSamplingMax(ECameraDiagonals diagonal)
        {
            return _sourceController.GetSubSamplingMax(diagonal);
        }

        /// <summary>
        /// Width and height have both min and max getters, while the offsets expose only a minimum.
        /// </summary>
        public int GetWidthMin()
        {
            return _sourceController.GetWidthMin();
        }

        public int GetWidthMax()
        {
            return _sourceController.GetWidthMax();
        }

        public int GetWidth()
        {
            return _sourceController.GetWidth();
        }

        public int GetOffsetXMin()
        {
            return _sourceController.GetOffsetXMin();
        }

        public int GetOffsetX()
        {
            return _sourceController.GetOffsetX();
        }

        public int GetHeightMin()
        {
            return _sourceController.GetHeightMin();
        }

        public int GetHeight()
        {
            return _sourceController.GetHeight();
        }

        public int GetHeightMax()
        {
            return _sourceController.GetHeightMax();
        }

        public int GetOffsetYMin()
        {
            return _sourceController.GetOffsetYMin();
        }

        public int GetOffsetY()
        {
            return _sourceController.GetOffsetY();
        }

        /// <summary>
        /// Reports the inner controller's acquisition state, which the start and stop members above
        /// change only through that controller.
        /// </summary>
        public bool IsGrabbing()
        {
            return _sourceController.IsGrabbing();
        }
    }
}
