// Stand-in for the GenICam camera that GenICamModuleSdk drives (a device, not rebuilt): it keeps every setting
// within fixed sensor limits, and grabs blank frames of the area of interest whose brightness follows the
// exposure time and gain.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using JalvinixProductModuleApi.Device;
using JalvinixProductModuleApi.Dtos;

namespace GenICamModuleSdk.Device
{
    public class GenICamDeviceController : IGenICamDeviceController
    {
        private const double ExposureTimeMin = 20;
        private const double ExposureTimeMax = 1000000;
        private const double FrameRateMin = 1;
        private const double FrameRateMax = 60;
        private const double GainMin = 0;
        private const double GainMax = 24;
        private const double GammaMin = 0.25;
        private const double GammaMax = 4;
        private const int StepMin = 1;
        private const int StepMax = 4;
        private const int SensorWidth = 1280;
        private const int SensorHeight = 1024;
        private const int SizeMin = 16;

        private readonly object _lock = new object();
        private readonly List<Action<Bitmap>> _imageGrabHandlers = new List<Action<Bitmap>>();
        private readonly int[] _binning = { 1, 1 };
        private readonly ECameraBinningMode[] _binningMode = { ECameraBinningMode.Sum, ECameraBinningMode.Sum };
        private readonly long[] _subSampling = { 1, 1 };
        private readonly bool[] _mirror = { false, false };
        private bool _connected;
        private EAcquisitionMode _acquisitionMode = EAcquisitionMode.Continuous;
        private double _exposureTime = 10000;
        private ECameraSettingOption _autoExposure = ECameraSettingOption.Off;
        private double _frameRate = 30;
        private bool _frameRateEnabled = true;
        private ECameraSettingOption _autoGain = ECameraSettingOption.Off;
        private double _gain;
        private double _gamma = 1;
        private int _width = SensorWidth;
        private int _height = SensorHeight;
        private int _offsetX;
        private int _offsetY;
        private CancellationTokenSource _grabbing;
        private Bitmap _lastFrame;

        public GenICamDeviceController(ElectronicProperties electronicsType)
        {
            ElectronicsType = electronicsType;
        }

        public ElectronicProperties ElectronicsType { get; }

        public ProductProperties[] ProductTypesList { get; } = new ProductProperties[0];

        public bool Connect(IDevicePort port)
        {
            return Reconnect();
        }

        public bool Connect(IIpAddressPortPair ipPair)
        {
            return Reconnect();
        }

        public bool Reconnect()
        {
            _connected = true;
            return true;
        }

        public void Disconnect()
        {
            Stop();
            _connected = false;
        }

        public bool IsConnected()
        {
            return _connected;
        }

        public IProperty[] GetElectronicProperties()
        {
            return new IProperty[0];
        }

        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return new IProperty[0];
        }

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return new IDeviceErrorState[0];
        }

        public void ResetErrorFlags()
        {
            // The camera keeps no error flags.
        }

        public void CleanUpDevice()
        {
            Stop();
        }

        public void AssignProducts()
        {
            // A camera has no products.
        }

        public void SetAcquireMode(EAcquisitionMode mode)
        {
            _acquisitionMode = mode;
        }

        public void AddOnImageGrabEvent(Action<Bitmap> onImageGrab)
        {
            lock (_lock)
            {
                _imageGrabHandlers.Add(onImageGrab);
            }
        }

        public void OneShot()
        {
            SendFrame(CancellationToken.None);
        }

        /// <summary>
        /// Sends a frame to every handler at the frame rate until Stop.
        /// </summary>
        public void ContinuousShot()
        {
            CancellationToken token;
            lock (_lock)
            {
                if (_grabbing != null)
                {
                    return;
                }

                _grabbing = new CancellationTokenSource();
                token = _grabbing.Token;
            }

            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    SendFrame(token);
                    await Task.Delay(TimeSpan.FromSeconds(1 / (_frameRateEnabled ? _frameRate : FrameRateMax)));
                }
            });
        }

        public void Stop()
        {
            lock (_lock)
            {
                _grabbing?.Cancel();
                _grabbing = null;
            }
        }

        public bool IsGrabbing()
        {
            lock (_lock)
            {
                return _grabbing != null;
            }
        }

        public Image GetImage()
        {
            lock (_lock)
            {
                return _lastFrame == null ? null : new Image(_lastFrame);
            }
        }

        public string GetElectronicSerialNumber()
        {
            return ElectronicsType.SerialNumber;
        }

        public void SetExposureTime(double exposureTime)
        {
            _exposureTime = Clamp(exposureTime, ExposureTimeMin, ExposureTimeMax);
        }

        public double GetExposureTime()
        {
            return _exposureTime;
        }

        public double GetExposureTimeMin()
        {
            return ExposureTimeMin;
        }

        public double GetExposureTimeMax()
        {
            return ExposureTimeMax;
        }

        public ECameraSettingOption GetAutoExposure()
        {
            return _autoExposure;
        }

        public void SetAutoExposure(ECameraSettingOption cameraSettingOption)
        {
            _autoExposure = cameraSettingOption;
        }

        public void SetFrameRate(double frameRate)
        {
            _frameRate = Clamp(frameRate, FrameRateMin, FrameRateMax);
        }

        public double GetFrameRate()
        {
            return _frameRate;
        }

        public double GetFrameRateMin()
        {
            return FrameRateMin;
        }

        public double GetFrameRateMax()
        {
            return FrameRateMax;
        }

        public void SetFrameRateEnabled(bool value)
        {
            _frameRateEnabled = value;
        }

        public bool GetFrameRateEnabled()
        {
            return _frameRateEnabled;
        }

        public void SetAutoGain(ECameraSettingOption cameraSettingOption)
        {
            _autoGain = cameraSettingOption;
        }

        public ECameraSettingOption GetAutoGain()
        {
            return _autoGain;
        }

        public void SetGainFactor(double gain)
        {
            _gain = Clamp(gain, GainMin, GainMax);
        }

        public double GetGainFactor()
        {
            return _gain;
        }

        public double GetGainMin()
        {
            return GainMin;
        }

        public double GetGainMax()
        {
            return GainMax;
        }

        public void SetGammaFactor(double gamma)
        {
            _gamma = Clamp(gamma, GammaMin, GammaMax);
        }

        public double GetGammaFactor()
        {
            return _gamma;
        }

        public double GetGammaMin()
        {
            return GammaMin;
        }

        public double GetGammaMax()
        {
            return GammaMax;
        }

        public bool GetBinningAllowed()
        {
            return true;
        }

        public void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue)
        {
            _binning[(int)diagonal] = (int)Clamp(horizontalBinningValue, StepMin, StepMax);
        }

        public int GetBinning(ECameraDiagonals diagonal)
        {
            return _binning[(int)diagonal];
        }

        public int GetBinningMin(ECameraDiagonals diagonal)
        {
            return StepMin;
        }

        public int GetBinningMax(ECameraDiagonals diagonal)
        {
            return StepMax;
        }

        public void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode)
        {
            _binningMode[(int)diagonal] = binningMode;
        }

        public ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal)
        {
            return _binningMode[(int)diagonal];
        }

        public bool GetSubSamplingAllowed()
        {
            return true;
        }

        public void SetSubSampling(ECameraDiagonals diagonal, long subSampling)
        {
            _subSampling[(int)diagonal] = (long)Clamp(subSampling, StepMin, StepMax);
        }

        public long GetSubSampling(ECameraDiagonals diagonal)
        {
            return _subSampling[(int)diagonal];
        }

        public long GetSubSamplingMin(ECameraDiagonals diagonal)
        {
            return StepMin;
        }

        public long GetSubSamplingMax(ECameraDiagonals diagonal)
        {
            return StepMax;
        }

        public bool GetMirrorAroundAxis(ECameraAxis axis)
        {
            return _mirror[(int)axis];
        }

        public void SetMirrorAroundAxis(ECameraAxis axis, bool mirror)
        {
            _mirror[(int)axis] = mirror;
        }

        /// <summary>
        /// Sets the area of interest; the offsets leave room for the smallest size, the size stays on the sensor.
        /// </summary>
        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY)
        {
            lock (_lock)
            {
                _offsetX = (int)Clamp(offsetX, 0, SensorWidth - SizeMin);
                _offsetY = (int)Clamp(offsetY, 0, SensorHeight - SizeMin);
                _width = (int)Clamp(width, SizeMin, SensorWidth - _offsetX);
                _height = (int)Clamp(height, SizeMin, SensorHeight - _offsetY);
            }
        }

        public void ResetPixelSizeAndOffset()
        {
            SetPixelSizeAndOffset(SensorWidth, SensorHeight, 0, 0);
        }

        public int GetWidth()
        {
            return _width;
        }

        public int GetWidthMin()
        {
            return SizeMin;
        }

        public int GetWidthMax()
        {
            return SensorWidth;
        }

        public int GetHeight()
        {
            return _height;
        }

        public int GetHeightMin()
        {
            return SizeMin;
        }

        public int GetHeightMax()
        {
            return SensorHeight;
        }

        public int GetOffsetX()
        {
            return _offsetX;
        }

        public int GetOffsetXMin()
        {
            return 0;
        }

        public int GetOffsetY()
        {
            return _offsetY;
        }

        public int GetOffsetYMin()
        {
            return 0;
        }

        private static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        private void SendFrame(CancellationToken token)
        {
            Action<Bitmap>[] handlers;
            Bitmap frame;
            lock (_lock)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                frame = new Bitmap(_width, _height);
                var brightness = (int)Clamp(255 * _exposureTime / 20000 * Math.Pow(10, _gain / 20), 0, 255);
                using (var graphics = Graphics.FromImage(frame))
                {
                    graphics.Clear(Color.FromArgb(brightness, brightness, brightness));
                }

                _lastFrame = frame;
                handlers = _imageGrabHandlers.ToArray();
            }

            foreach (var handler in handlers)
            {
                handler(frame);
            }
        }
    }
}
