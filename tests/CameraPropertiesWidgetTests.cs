using System;
using System.Collections.Generic;
using GeneralModuleUi.Mvvm.Platform;
using GenICamDriverModule.Mvvm.ViewModels;
using GenICamDriverModule.Resources;
using GenICamModuleSdk.Device;
using JalvinixProductModuleApi.Dtos;
using Unity;
using Xunit;

namespace GenICamDriverModule.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own container and a newly
    /// connected camera.
    /// </summary>
    public class CameraPropertiesWidgetTests
    {
        private readonly EntityId _cameraId = new EntityId(Guid.NewGuid());
        private readonly UnityContainer _container = Host.LoadModule(false);
        private readonly IGenICamDeviceController _camera;

        public CameraPropertiesWidgetTests()
        {
            _camera = Host.ConnectCamera(_container, _cameraId);
        }

        [Fact]
        public void OpeningReadsTheCameraLimitsAndValues()
        {
            // These are set before the widget opens, so the checks below show what it read.
            _camera.SetExposureTime(5000);
            _camera.SetGainFactor(6);
            _camera.SetAutoGain(ECameraSettingOption.Continuous);
            _camera.SetBinningMode(ECameraDiagonals.Y, ECameraBinningMode.Average);
            _camera.SetSubSampling(ECameraDiagonals.X, 2);
            _camera.SetMirrorAroundAxis(ECameraAxis.Y, true);

            var widget = Host.OpenCameraProperties(_container, _camera, _cameraId);

            // Boxed values compare by type as well as value, so the exposure limits must stay
            // double and the rest float.
            Assert.Equal(new object[] { 20.0, 1000000.0, 1f, 60f, 0f, 24f, 0.25f, 4f, 1f, 4f, 1f, 4f, 1280f, 1024f },
                new object[] { widget.ExposureTimeMin, widget.ExposureTimeMax, widget.FrameRateMin, widget.FrameRateMax,
                    widget.GainMin, widget.GainMax, widget.GammaMin, widget.GammaMax, widget.HorizontalBinningMin,
                    widget.VerticalBinningMax, widget.HorizontalSubSamplingMin, widget.VerticalSubSamplingMax,
                    widget.MaxWidthOfAoI, widget.MaxHeightOfAoI });
            Assert.Equal(new[] { "5000", "30", "6", "1", "1", "1", "2", "1", "640", "480", "16", "8" },
                new[] { widget.ExposureTime, widget.FrameRate, widget.Gain, widget.Gamma, widget.HorizontalBinning,
                    widget.VerticalBinning, widget.HorizontalSubSampling, widget.VerticalSubSampling, widget.Width,
                    widget.Height, widget.OffsetX, widget.OffsetY });
            Assert.Equal(Localization.CameraProperties_AutoExposure_Off, widget.SelectedAutoExposureOption);
            Assert.Equal(Localization.CameraProperties_AutoExposure_Continuous, widget.SelectedAutoGainOption);
            // Only the vertical binning was set to Average; the horizontal one still shows Sum.
            Assert.Equal(Localization.CameraProperties_Binning_Sum, widget.SelectedHorizontalBinningOption);
            Assert.Equal(Localization.CameraProperties_Binning_Average, widget.SelectedVerticalBinningOption);
            Assert.True(widget.IsFrameRateEnabled && widget.IsMirrorAroundY && !widget.IsMirrorAroundX);
            Assert.True(widget.IsBinningAllowed && widget.IsSubSamplingAllowed);
        }

        [Fact]
        public void RealTimeInputWritesValuesWithinTheirRulesOnly()
        {
            var widget = Host.OpenCameraProperties(_container, _camera, _cameraId);
            var raised = new List<string>();
            widget.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // With real-time input on, Set to device is disabled, and its change is raised so the
            // button follows.
            widget.IsRealTimeInputEnabled = true;
            Assert.Contains(nameof(widget.IsSetToDeviceEnabled), raised);
            Assert.False(widget.IsSetToDeviceEnabled);

            // The write lands after the command returns, hence the wait; a null error text means
            // the input was taken.
            widget.GainText = "12";
            widget.GainFocusLostCommand.Execute(null);
            Host.WaitUntil(() => _camera.GetGainFactor() == 12);
            Assert.Null(widget["GainText"]);

            // 30 is above the gain maximum of 24 and "twelve" is no number; both give the
            // validation message.
            widget.GainText = "30";
            widget.GainFocusLostCommand.Execute(null);
            Assert.Equal(Localization.CameraProperties_Validation_Gain, widget["GainText"]);
            widget.GainText = "twelve";
            widget.GainFocusLostCommand.Execute(null);
            Assert.Equal(Localization.CameraProperties_Validation_Gain, widget["GainText"]);
            widget.ExposureTimeText = "5000";
            widget.ExposureTimeFocusLostCommand.Execute(null);
            widget.IsMirrorAroundX = true;
            // The later writes are awaited before the gain is checked, giving a rejected gain time
            // to land had it been sent.
            Host.WaitUntil(() => _camera.GetExposureTime() == 5000 && _camera.GetMirrorAroundAxis(ECameraAxis.X));
            Assert.Equal(12, _camera.GetGainFactor());
        }

        [Fact]
        public void WithoutRealTimeInputChangesWaitForSetValuesToDevice()
        {
            var widget = Host.OpenCameraProperties(_container, _camera, _cameraId);
            Assert.True(widget.IsSetToDeviceEnabled);

            widget.ExposureTimeText = "5000";
            widget.ExposureTimeFocusLostCommand.Execute(null);
            widget.HorizontalBinningText = "3";
            widget.HorizontalBinningFocusLostCommand.Execute(null);
            widget.SelectedAutoGainOption = Localization.CameraProperties_AutoExposure_Continuous;
            widget.GainText = "12";
            widget.GainFocusLostCommand.Execute(null);
            // Nothing reaches the camera before Set to device; 10000 is the exposure it was
            // connected with.
            Assert.Equal(10000, _camera.GetExposureTime());
            Assert.Equal(1, _camera.GetBinning(ECameraDiagonals.X));
            Assert.Equal(ECameraSettingOption.Off, _camera.GetAutoGain());

            _camera.ContinuousShot();
            widget.SetToDeviceCommand.Execute(null);
            Host.WaitUntil(() => _camera.GetExposureTime() == 5000 && _camera.IsGrabbing());

            Assert.Equal(3, _camera.GetBinning(ECameraDiagonals.X));
            Assert.Equal(ECameraSettingOption.Continuous, _camera.GetAutoGain());
            // The gain typed while auto gain is Continuous does not reach the camera, which keeps
            // 0.
            Assert.Equal(0, _camera.GetGainFactor());
            _camera.Stop();
        }

        [Fact]
        public void GetValuesFromDeviceShowsWhatChangedInTheCamera()
        {
            var widget = Host.OpenCameraProperties(_container, _camera, _cameraId);
            // Changed after the widget opened, so only Get values from device shows them.
            _camera.SetGammaFactor(3);
            _camera.SetFrameRateEnabled(false);

            widget.ExecuteMenuItem((int)EActionID.GetValuesFromDevice);

            Assert.Equal("3", widget.Gamma);
            Assert.False(widget.IsFrameRateEnabled);

            // A smaller offset with a larger size: neither is cut to fit the other's old value.
            _camera.SetPixelSizeAndOffset(1280, 1024, 0, 0);
            widget.ExecuteMenuItem((int)EActionID.GetValuesFromDevice);
            Assert.Equal(new[] { "1280", "1024", "0", "0" }, new[] { widget.Width, widget.Height, widget.OffsetX, widget.OffsetY });
        }

        [Fact]
        public void NumberBoxesRoundToWhatTheCameraTakes()
        {
            var widget = Host.OpenCameraProperties(_container, _camera, _cameraId);

            // Setting the text alone rounds the shown value, with no focus lost command. The width
            // of 2000 gives 1264, the 1280 maximum less the 16 offset x.
            widget.ExposureTimeText = "5000.4";
            widget.HorizontalBinningText = "2.6";
            widget.HeightText = "1001";
            widget.WidthText = "2000";

            Assert.Equal(new[] { "5000", "3", "1000", "1264" },
                new[] { widget.ExposureTime, widget.HorizontalBinning, widget.Height, widget.Width });
        }
    }
}
