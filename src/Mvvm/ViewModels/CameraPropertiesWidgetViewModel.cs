/*
 * Binds camera settings (exposure time, frame rate, gain, gamma, binning, sub-sampling, mirroring
 * and the AoI size and offsets) to a widget, and routes every edit through ViewExecutorModule into
 * a stored state and toward the device. Each numeric setting has four entry points. A Text
 * property only stores the typed string. A plain property stores it and hands a device write to
 * SetWhenAvailable. A State property pushes the current value into the state. A focus-lost command
 * writes to state and device together. After registration, ReadValues asks the device for each
 * setting's limits, registers range rules under the same names later passed to IsValid, and then
 * requests the current values. Those values return through OnViewExecutorChange, which copies only
 * what differs and orders the AoI updates so that size and offset, which cap each other, are not
 * clipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.ViewExecutors;
using Localization = GenICamDriverModule.Resources.Localization;

namespace GenICamDriverModule.Mvvm.ViewModels
{
    /// <summary>
    /// The generic arguments tie this view model to its view executor interface, its model type and
    /// itself. ViewExecutorModule, Rules, IsValid, SetWhenAvailable and SetPropertyIfStable, used
    /// throughout, are not declared here and come from the base class.
    /// </summary>
    public class CameraPropertiesWidgetViewModel : AbstractWidgetRealTimeSliderViewModel<ICameraPropertiesWidgetViewExecutor, CameraPropertiesWidgetModel,
        CameraPropertiesWidgetViewModel>
    {
        /// <summary>
        /// Calls SetToDevice on the view executor with no arguments. IsSetToDeviceEnabled, the
        /// inverse of the real-time flag, is the property exposed alongside it.
        /// </summary>
        public ICommand SetToDeviceCommand { get; set; }
        /// <summary>
        /// Each focus-lost command commits one field. It first writes the current value into state,
        /// then starts a device write that carries the real-time flag and the current result of
        /// that field's validation rule.
        /// </summary>
        public ICommand ExposureTimeFocusLostCommand { get; set; }
        public ICommand FrameRateFocusLostCommand { get; set; }
        public ICommand GainFocusLostCommand { get; set; }
        public ICommand GammaFocusLostCommand { get; set; }
        public ICommand HorizontalBinningFocusLostCommand { get; set; }
        public ICommand VerticalBinningFocusLostCommand { get; set; }
        public ICommand HorizontalSubSamplingFocusLostCommand { get; set; }
        public ICommand VerticalSubSamplingFocusLostCommand { get; set; }
        public ICommand WidthFocusLostCommand { get; set; }
        public ICommand OffsetXFocusLostCommand { get; set; }
        public ICommand HeightFocusLostCommand { get; set; }
        public ICommand OffsetYFocusLostCommand { get; set; }

        /// <summary>
        /// Each setting lives in one FloatDataModel that carries both the numeric Value and the
        /// Representation string shown in the view, and all of them start at zero. The Text, plain
        /// and State properties of a setting all read and write this same field.
        /// </summary>
        private FloatDataModel _exposureTime = new FloatDataModel(0);
        private FloatDataModel _frameRate = new FloatDataModel(0);
        private FloatDataModel _gain = new FloatDataModel(0);
        private FloatDataModel _gamma = new FloatDataModel(0);
        private FloatDataModel _horizontalBinning = new FloatDataModel(0);
        private FloatDataModel _verticalBinning = new FloatDataModel(0);
        private FloatDataModel _verticalSubSampling = new FloatDataModel(0);
        private FloatDataModel _horizontalSubSampling = new FloatDataModel(0);
        private FloatDataModel _width = new FloatDataModel(0);
        private FloatDataModel _offsetX = new FloatDataModel(0);
        private FloatDataModel _height = new FloatDataModel(0);
        private FloatDataModel _offsetY = new FloatDataModel(0);

        /// <summary>
        /// Every maximum starts at 1, so each slider has a non-empty 0 to 1 range until
        /// OnViewExecutorChange supplies the device's limits. Exposure limits are doubles while the
        /// others are floats.
        /// </summary>
        private double _exposureTimeMin;
        private double _exposureTimeMax = 1;

        /// <summary>
        /// The selected option strings and their lists are replaced from the model. The selection
        /// setters also forward each choice to state and device.
        /// </summary>
        private string _selectedAutoExposureOption;
        private List<string> _autoExposureOptions;
        private float _frameRateMin;
        private float _frameRateMax = 1;
        private bool _isFrameRateEnabled;

        private float _gainMin;
        private float _gainMax = 1;
        private string _selectedAutoGainOption;
        private List<string> _autoGainOptions;

        private float _gammaMin;
        private float _gammaMax = 1;

        private float _horizontalBinningMin;
        private float _horizontalBinningMax = 1;
        private List<string> _binningOptions;
        private string _selectedHorizontalBinningOption;
        /// <summary>
        /// Copied from the model in OnViewExecutorChange. GetBinningBoundaries asks the view
        /// executor separately before it registers binning rules.
        /// </summary>
        private bool _isBinningAllowed;

        private string _selectedVerticalBinningOption;
        private float _verticalBinningMin;
        private float _verticalBinningMax = 1;
        private float _verticalSubSamplingMin;
        private float _verticalSubSamplingMax = 1;
        private float _horizontalSubSamplingMin;
        private float _horizontalSubSamplingMax = 1;
        private bool _isSubSamplingAllowed;

        /// <summary>
        /// Passed along with every device write. It is read straight from the field, so a write
        /// sees a flag change at once.
        /// </summary>
        private bool _isRealTimeInputEnabled;

        private bool _isMirrorAroundX;
        private bool _isMirrorAroundY;

        private float _widthMin;
        private float _offsetXMin;
        /// <summary>
        /// The full sensor extent reported by the model. Combined with the current size and offset,
        /// it yields WidthMax, OffsetXMax and their vertical counterparts.
        /// </summary>
        private float _maxWidthOfAoI;

        private float _maxHeightOfAoI;
        private float _heightMin;
        private float _offsetYMin;

        public CameraPropertiesWidgetViewModel()
        {
            // The lambda and the method groups read ViewExecutorModule only when a command
            // executes, not at construction time.
            SetToDeviceCommand = new DelegateCommand(() => { ViewExecutorModule.SetToDevice(); });
            ExposureTimeFocusLostCommand = new DelegateCommand(ExposureTimeFocusLost);
            FrameRateFocusLostCommand = new DelegateCommand(FrameRateFocusLost);
            GainFocusLostCommand = new DelegateCommand(GainFocusLost);
            GammaFocusLostCommand = new DelegateCommand(GammaFocusLost);
            HorizontalBinningFocusLostCommand = new DelegateCommand(HorizontalBinningFocusLost);
            VerticalBinningFocusLostCommand = new DelegateCommand(VerticalBinningFocusLost);
            HorizontalSubSamplingFocusLostCommand = new DelegateCommand(HorizontalSubSamplingFocusLost);
            VerticalSubSamplingFocusLostCommand = new DelegateCommand(VerticalSubSamplingFocusLost);
            WidthFocusLostCommand = new DelegateCommand(WidthFocusLost);
            OffsetXFocusLostCommand = new DelegateCommand(OffsetXFocusLost);
            HeightFocusLostCommand = new DelegateCommand(HeightFocusLost);
            OffsetYFocusLostCommand = new DelegateCommand(OffsetYFocusLost);
        }

        /// <summary>
        /// Commits the Y offset: state first, then the device, together with the real-time flag and
        /// the OffsetYText rule result. The int cast drops any fraction, though the setters already
        /// snap parsed input to a multiple of 4.
        /// </summary>
        private void OffsetYFocusLost()
        {
            ViewExecutorModule.ChangeOffsetYInState((int)_offsetY.Value);
            ViewExecutorModule.ChangeOffsetYInDeviceAsync((int)_offsetY.Value, _isRealTimeInputEnabled,
                IsValid("OffsetYText"));
        }

        /// <summary>
        /// Same commit order as the offsets: state, then device, with the height cast to int and
        /// validated under HeightText.
        /// </summary>
        private void HeightFocusLost() 
        {
            ViewExecutorModule.ChangeHeightInState((int)_height.Value);
            ViewExecutorModule.ChangeHeightInDeviceAsync((int)_height.Value, _isRealTimeInputEnabled,
                IsValid("HeightText"));
        }

        /// <summary>
        /// Commits the X offset using the OffsetXText rule. The value sent is whatever the setters
        /// last stored, which is already capped by OffsetXMax when it was parsed.
        /// </summary>
        private void OffsetXFocusLost()
        {
            ViewExecutorModule.ChangeOffsetXInState((int)_offsetX.Value);
            ViewExecutorModule.ChangeOffsetXInDeviceAsync((int)_offsetX.Value, _isRealTimeInputEnabled,
                IsValid("OffsetXText"));
        }

        /// <summary>
        /// Commits the width using the WidthText rule. The cap through WidthMax was applied when
        /// the text was stored, not here.
        /// </summary>
        private void WidthFocusLost()
        {
            ViewExecutorModule.ChangeWidthInState((int)_width.Value);
            ViewExecutorModule.ChangeWidthInDeviceAsync((int)_width.Value, _isRealTimeInputEnabled,
                IsValid("WidthText"));
        }
        
        /// <summary>
        /// Sub-sampling and binning go out as whole numbers. The cast truncates, so 2.9 would
        /// become 2, but the setters round parsed input first, so 2.6 is already stored as 3.
        /// </summary>
        private void VerticalSubSamplingFocusLost()
        {
            ViewExecutorModule.ChangeVerticalSubSamplingInState((int)_verticalSubSampling.Value);
            ViewExecutorModule.ChangeVerticalSubSamplingInDeviceAsync((int)_verticalSubSampling.Value,
                _isRealTimeInputEnabled, IsValid("VerticalSubSamplingText"));
        }

        /// <summary>
        /// Horizontal counterpart of the commit above, validated under HorizontalSubSamplingText.
        /// </summary>
        private void HorizontalSubSamplingFocusLost()
        {
            ViewExecutorModule.ChangeHorizontalSubSamplingInState((int)_horizontalSubSampling.Value);
            ViewExecutorModule.ChangeHorizontalSubSamplingInDeviceAsync((int)_horizontalSubSampling.Value,
                _isRealTimeInputEnabled, IsValid("HorizontalSubSamplingText"));
        }

        /// <summary>
        /// Binning factors are committed the same way, cast to int and validated under
        /// VerticalBinningText.
        /// </summary>
        private void VerticalBinningFocusLost()
        {
            ViewExecutorModule.ChangeVerticalBinningInState((int)_verticalBinning.Value);
            ViewExecutorModule.ChangeVerticalBinningInDeviceAsync((int)_verticalBinning.Value, _isRealTimeInputEnabled,
                IsValid("VerticalBinningText"));
        }

        /// <summary>
        /// Copied from the model in OnViewExecutorChange, and set only when it differs.
        /// </summary>
        public bool IsBinningAllowed
        {
            get { return _isBinningAllowed; }
            set { SetProperty(ref _isBinningAllowed, value); }
        }

        /// <summary>
        /// Horizontal binning commit: state, then device, with the HorizontalBinningText rule
        /// result.
        /// </summary>
        private void HorizontalBinningFocusLost()
        {
            ViewExecutorModule.ChangeHorizontalBinningInState((int)_horizontalBinning.Value);
            ViewExecutorModule.ChangeHorizontalBinningInDeviceAsync((int)_horizontalBinning.Value,
                _isRealTimeInputEnabled, IsValid("HorizontalBinningText"));
        }

        /// <summary>
        /// Gamma, gain, frame rate and exposure time are sent as floats with no cast, so any
        /// fraction kept by their setters reaches state and device.
        /// </summary>
        private void GammaFocusLost()
        {
            ViewExecutorModule.ChangeGammaInState(_gamma.Value);
            ViewExecutorModule.ChangeGammaInDeviceAsync(_gamma.Value, _isRealTimeInputEnabled, IsValid("GammaText"));
        }

        private void GainFocusLost()
        {
            ViewExecutorModule.ChangeGainInState(_gain.Value);
            ViewExecutorModule.ChangeGainInDeviceAsync(_gain.Value, _isRealTimeInputEnabled, IsValid("GainText"));
        }

        private void FrameRateFocusLost()
        {
            ViewExecutorModule.ChangeFrameRateInState(_frameRate.Value);
            ViewExecutorModule.ChangeFrameRateInDeviceAsync(_frameRate.Value, _isRealTimeInputEnabled,
                IsValid("FrameRateText"));
        }

        /// <summary>
        /// Exposure time is rounded to a whole number by its setters, so the float sent here
        /// normally has no fraction.
        /// </summary>
        private void ExposureTimeFocusLost()
        {
            ViewExecutorModule.ChangeExposureTimeInState(_exposureTime.Value);
            ViewExecutorModule.ChangeExposureTimeInDeviceAsync(_exposureTime.Value, _isRealTimeInputEnabled,
                IsValid("ExposureTimeText"));
        }

        /// <summary>
        /// Computed on each read. IsRealTimeInputEnabled raises its change notice by hand because
        /// no field of its own backs it.
        /// </summary>
        public bool IsSetToDeviceEnabled => !_isRealTimeInputEnabled;

        /// <summary>
        /// Whole lists are swapped in. OnViewExecutorChange compares them by reference, so a new
        /// list with the same items still replaces the old one.
        /// </summary>
        public List<string> AutoExposureOptions
        {
            get { return _autoExposureOptions; }
            set { SetProperty(ref _autoExposureOptions, value); }
        }
        
        public List<string> BinningOptions
        {
            get { return _binningOptions; }
            set { SetProperty(ref _binningOptions, value); }
        }

        public List<string> AutoGainOptions
        {
            get { return _autoGainOptions; }
            set { SetProperty(ref _autoGainOptions, value); }
        }


        /// <summary>
        /// Unlike the option selections, mirroring is sent to the device before it is written to
        /// state. The return value of SetProperty is not checked, so both calls run on every
        /// assignment, including a repeat of the same value.
        /// </summary>
        public bool IsMirrorAroundX
        {
            get { return _isMirrorAroundX; }
            set
            {
                SetProperty(ref _isMirrorAroundX, value);
                ViewExecutorModule.SetIsMirrorAroundXInDeviceAsync(value, _isRealTimeInputEnabled);
                ViewExecutorModule.SetIsMirrorAroundXInState(value);
            }
        }

        /// <summary>
        /// Same device-then-state order as the X mirror, carrying the current real-time flag.
        /// </summary>
        public bool IsMirrorAroundY
        {
            get { return _isMirrorAroundY; }
            set
            {
                SetProperty(ref _isMirrorAroundY, value);
                ViewExecutorModule.SetIsMirrorAroundYInDeviceAsync(value, _isRealTimeInputEnabled);
                ViewExecutorModule.SetIsMirrorAroundYInState(value);
            }
        }
        
        /// <summary>
        /// State is written before the device, and both calls run on every assignment, including
        /// those made by OnViewExecutorChange. Whatever string arrives is passed along as it is.
        /// </summary>
        public string SelectedAutoExposureOption
        {
            get { return _selectedAutoExposureOption; }
            set
            {
                SetProperty(ref _selectedAutoExposureOption, value);
                ViewExecutorModule.SetSelectedAutoExposureOptionInState(_selectedAutoExposureOption);
                ViewExecutorModule.SetSelectedAutoExposureOptionInDevice(_selectedAutoExposureOption, _isRealTimeInputEnabled);
            }
        }
        
        /// <summary>
        /// Same state-then-device forwarding as the auto-exposure selection.
        /// </summary>
        public string SelectedHorizontalBinningOption
        {
            get { return _selectedHorizontalBinningOption; }
            set
            {
                SetProperty(ref _selectedHorizontalBinningOption, value);
                ViewExecutorModule.SetSelectedHorizontalBinningOptionInState(_selectedHorizontalBinningOption);
                ViewExecutorModule.SetSelectedHorizontalBinningOptionInDevice(_selectedHorizontalBinningOption,_isRealTimeInputEnabled);
            }
        }
        
        /// <summary>
        /// The vertical binning selection is forwarded the same way, independent of the numeric
        /// VerticalBinning value.
        /// </summary>
        public string SelectedVerticalBinningOption
        {
            get { return _selectedVerticalBinningOption; }
            set
            {
                SetProperty(ref _selectedVerticalBinningOption, value);
                ViewExecutorModule.SetSelectedVerticalBinningOptionInState(_selectedVerticalBinningOption);
                ViewExecutorModule.SetSelectedVerticalBinningOptionInDevice(_selectedVerticalBinningOption, _isRealTimeInputEnabled);
            }
        }

        /// <summary>
        /// Forwarded like the other selections. The choice goes to state first, then to the device
        /// with the real-time flag.
        /// </summary>
        public string SelectedAutoGainOption
        {
            get { return _selectedAutoGainOption; }
            set
            {
                SetProperty(ref _selectedAutoGainOption, value);
                ViewExecutorModule.SetSelectedAutoGainOptionInState(_selectedAutoGainOption);
                ViewExecutorModule.SetSelectedAutoGainOptionInDevice(_selectedAutoGainOption,  _isRealTimeInputEnabled);
            }
        }

        /// <summary>
        /// After storing the flag, it raises the notice for the derived IsSetToDeviceEnabled and
        /// then informs the view executor. Every later device write reads the new flag from the
        /// field.
        /// </summary>
        public bool IsRealTimeInputEnabled
        {
            get { return _isRealTimeInputEnabled; }
            set
            {
                SetProperty(ref _isRealTimeInputEnabled, value);
                RaisePropertyChanged(nameof(IsSetToDeviceEnabled));
                ViewExecutorModule.SetRealTimeInput(value);
            }
        }

        /// <summary>
        /// Device first, then state, as with mirroring, and again regardless of whether the value
        /// changed.
        /// </summary>
        public bool IsFrameRateEnabled
        {
            get { return _isFrameRateEnabled; }
            set
            {
                SetProperty(ref _isFrameRateEnabled, value);
                ViewExecutorModule.SetFrameRateEnabledInDeviceAsync(value, _isRealTimeInputEnabled);
                ViewExecutorModule.SetFrameRateEnabledInState(value);
            }
        }

        /// <summary>
        /// Text properties store the typed text only, with no device or state call. Committing goes
        /// through the focus-lost command, which evaluates IsValid("GainText") against the rule
        /// added in GetGainBoundaries.
        /// </summary>
        public string GainText
        {
            get => _gain.Representation;
            set => SetProperty(ref _gain, value);
        }

        /// <summary>
        /// Stores the text, and for a number hands a device write to SetWhenAvailable. The lambda
        /// reads _gain.Value, the real-time flag and the validity when it runs, not when it is
        /// handed over. Gain is not rounded, so fractions are kept.
        /// </summary>
        public string Gain
        {
            get => _gain.Representation;
            set
            {
                // If SetProperty returns false, nothing is sent to the device.
                if (!SetProperty(ref _gain, value))
                {
                    return;
                }

                // A NaN value stays in the field for display but is never forwarded to the device.
                if (float.IsNaN(_gain.Value))
                {
                    return;
                }

                SetWhenAvailable(_gain,
                    () => ViewExecutorModule.ChangeGainInDeviceAsync(_gain.Value, _isRealTimeInputEnabled,
                        IsValid("GainText")));
            }
        }

        /// <summary>
        /// The assigned value is ignored. The setter gives SetPropertyIfStable the current field
        /// and a state update, so the state receives whatever _gain already holds.
        /// </summary>
        public string GainState
        {
            get => _gain.Representation;
            set { SetPropertyIfStable(_gain, () => ViewExecutorModule.ChangeGainInState(_gain.Value)); }
        }

        /// <summary>
        /// Slider bounds, replaced from the model when they differ by more than 0.0001.
        /// </summary>
        public float GainMin
        {
            get { return _gainMin; }
            set { SetProperty(ref _gainMin, value); }
        }

        public float GainMax
        {
            get { return _gainMax; }
            set { SetProperty(ref _gainMax, value); }
        }

        /// <summary>
        /// Like GainText, it only stores; validation happens on commit under the same GammaText
        /// name.
        /// </summary>
        public string GammaText
        {
            get => _gamma.Representation;
            set => SetProperty(ref _gamma, value);
        }

        /// <summary>
        /// Same flow as Gain: store, skip NaN, then hand a float device write to SetWhenAvailable
        /// with the GammaText validity.
        /// </summary>
        public string Gamma
        {
            get => _gamma.Representation;
            set
            {
                if (!SetProperty(ref _gamma, value))
                {
                    return;
                }

                if (float.IsNaN(_gamma.Value))
                {
                    return;
                }

                SetWhenAvailable(_gamma,
                    () => ViewExecutorModule.ChangeGammaInDeviceAsync(_gamma.Value, _isRealTimeInputEnabled,
                        IsValid("GammaText")));
            }
        }

        /// <summary>
        /// Ignores the assigned value and pushes the current gamma into state through
        /// SetPropertyIfStable.
        /// </summary>
        public string GammaState
        {
            get => _gamma.Representation;
            set { SetPropertyIfStable(_gamma, () => ViewExecutorModule.ChangeGammaInState(_gamma.Value)); }
        }

        public float GammaMin
        {
            get { return _gammaMin; }
            set { SetProperty(ref _gammaMin, value); }
        }

        public float GammaMax
        {
            get { return _gammaMax; }
            set { SetProperty(ref _gammaMax, value); }
        }

        /// <summary>
        /// Stores frame rate text without rounding. The FrameRateText name ties it to the rule
        /// added in GetFrameRateBoundaries.
        /// </summary>
        public string FrameRateText
        {
            get => _frameRate.Representation;
            set => SetProperty(ref _frameRate, value);
        }

        /// <summary>
        /// Same store, NaN check and deferred device write as Gain, keeping fractional frame rates.
        /// </summary>
        public string FrameRate
        {
            get => _frameRate.Representation;
            set
            {
                if (!SetProperty(ref _frameRate, value))
                {
                    return;
                }

                if (float.IsNaN(_frameRate.Value))
                {
                    return;
                }

                SetWhenAvailable(_frameRate,
                    () => ViewExecutorModule.ChangeFrameRateInDeviceAsync(_frameRate.Value, _isRealTimeInputEnabled,
                        IsValid("FrameRateText")));
            }
        }

        /// <summary>
        /// Pushes the current frame rate into state; the incoming value is unused.
        /// </summary>
        public string FrameRateState
        {
            get => _frameRate.Representation;
            set { SetPropertyIfStable(_frameRate, () => ViewExecutorModule.ChangeFrameRateInState(_frameRate.Value)); }
        }

        public float FrameRateMin
        {
            get { return _frameRateMin; }
            set { SetProperty(ref _frameRateMin, value); }
        }

        public float FrameRateMax
        {
            get { return _frameRateMax; }
            set { SetProperty(ref _frameRateMax, value); }
        }

        /// <summary>
        /// Binning is a whole number, so parsed input is rounded before it is stored: "2.6" becomes
        /// "3". Math.Round rounds halves to even by default, so "2.5" gives "2" and "3.5" gives
        /// "4". The result is formatted with the invariant culture, and because a whole number has
        /// no decimal separator it reads back the same in any culture. Text that does not parse is
        /// stored as typed.
        /// </summary>
        public string HorizontalBinningText
        {
            get => _horizontalBinning.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _horizontalBinning, value);
            }
        }


        /// <summary>
        /// Rounds exactly as HorizontalBinningText does, then stores the value and, for a number,
        /// hands over a device write with the value cast to int.
        /// </summary>
        public string HorizontalBinning
        {
            get => _horizontalBinning.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _horizontalBinning, value))
                {
                    return;
                }

                if (float.IsNaN(_horizontalBinning.Value))
                {
                    return;
                }

                SetWhenAvailable(_horizontalBinning,
                    () => ViewExecutorModule.ChangeHorizontalBinningInDeviceAsync((int)_horizontalBinning.Value,
                        _isRealTimeInputEnabled,
                        IsValid("HorizontalBinningText")));
            }
        }

        /// <summary>
        /// Sends the stored, already rounded binning to state; the assigned value is not used.
        /// </summary>
        public string HorizontalBinningState
        {
            get => _horizontalBinning.Representation;
            set
            {
                SetPropertyIfStable(_horizontalBinning,
                    () => ViewExecutorModule.ChangeHorizontalBinningInState((int)_horizontalBinning.Value));
            }
        }

        /// <summary>
        /// Slider bounds only. The validation range comes from GetBinningBoundaries, which queries
        /// the device independently of these.
        /// </summary>
        public float HorizontalBinningMin
        {
            get { return _horizontalBinningMin; }
            set { SetProperty(ref _horizontalBinningMin, value); }
        }

        public float HorizontalBinningMax
        {
            get { return _horizontalBinningMax; }
            set { SetProperty(ref _horizontalBinningMax, value); }
        }

        /// <summary>
        /// Same rounding as the horizontal binning text, for example "1.4" stored as "1".
        /// </summary>
        public string VerticalBinningText
        {
            get => _verticalBinning.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _verticalBinning, value);
            }
        }


        /// <summary>
        /// Rounds, stores, skips NaN, then hands over an int device write validated under
        /// VerticalBinningText.
        /// </summary>
        public string VerticalBinning
        {
            get => _verticalBinning.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _verticalBinning, value))
                {
                    return;
                }

                if (float.IsNaN(_verticalBinning.Value))
                {
                    return;
                }

                SetWhenAvailable(_verticalBinning,
                    () => ViewExecutorModule.ChangeVerticalBinningInDeviceAsync(
                        (int)_verticalBinning.Value, _isRealTimeInputEnabled, IsValid("VerticalBinningText")));
            }
        }

        /// <summary>
        /// Pushes the current vertical binning to state through SetPropertyIfStable.
        /// </summary>
        public string VerticalBinningState
        {
            get => _verticalBinning.Representation;
            set
            {
                SetPropertyIfStable(_verticalBinning,
                    () => ViewExecutorModule.ChangeVerticalBinningInState((int)_verticalBinning.Value));
            }
        }

        public float VerticalBinningMin
        {
            get { return _verticalBinningMin; }
            set { SetProperty(ref _verticalBinningMin, value); }
        }

        public float VerticalBinningMax
        {
            get { return _verticalBinningMax; }
            set { SetProperty(ref _verticalBinningMax, value); }
        }

        /// <summary>
        /// Sub-sampling is rounded like binning before it is stored, and unparseable text is kept
        /// as typed.
        /// </summary>
        public string HorizontalSubSamplingText
        {
            get => _horizontalSubSampling.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _horizontalSubSampling, value);
            }
        }

        /// <summary>
        /// Same flow as HorizontalBinning, using the sub-sampling device call and rule name.
        /// </summary>
        public string HorizontalSubSampling
        {
            get => _horizontalSubSampling.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _horizontalSubSampling, value))
                {
                    return;
                }

                if (float.IsNaN(_horizontalSubSampling.Value))
                {
                    return;
                }

                SetWhenAvailable(_horizontalSubSampling,
                    () => ViewExecutorModule.ChangeHorizontalSubSamplingInDeviceAsync(
                        (int)_horizontalSubSampling.Value,
                        _isRealTimeInputEnabled,
                        IsValid("HorizontalSubSamplingText")));
            }
        }

        /// <summary>
        /// Pushes the current horizontal sub-sampling to state; the assigned value is ignored.
        /// </summary>
        public string HorizontalSubSamplingState
        {
            get => _horizontalSubSampling.Representation;
            set
            {
                SetPropertyIfStable(_horizontalSubSampling,
                    () => ViewExecutorModule.ChangeHorizontalSubSamplingInState((int)_horizontalSubSampling.Value));
            }
        }

        public float HorizontalSubSamplingMin
        {
            get { return _horizontalSubSamplingMin; }
            set { SetProperty(ref _horizontalSubSamplingMin, value); }
        }

        public float HorizontalSubSamplingMax
        {
            get { return _horizontalSubSamplingMax; }
            set { SetProperty(ref _horizontalSubSamplingMax, value); }
        }

        /// <summary>
        /// Rounded like the other whole-number settings, for example "4.5" stored as "4" under
        /// half-to-even rounding.
        /// </summary>
        public string VerticalSubSamplingText
        {
            get => _verticalSubSampling.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _verticalSubSampling, value);
            }
        }


        /// <summary>
        /// Rounds, stores, skips NaN and hands over an int device write validated under
        /// VerticalSubSamplingText.
        /// </summary>
        public string VerticalSubSampling
        {
            get => _verticalSubSampling.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _verticalSubSampling, value))
                {
                    return;
                }

                if (float.IsNaN(_verticalSubSampling.Value))
                {
                    return;
                }

                SetWhenAvailable(_verticalSubSampling,
                    () => ViewExecutorModule.ChangeVerticalSubSamplingInDeviceAsync(
                        (int)_verticalSubSampling.Value,
                        _isRealTimeInputEnabled,
                        IsValid("VerticalSubSamplingText")));
            }
        }

        /// <summary>
        /// State push for vertical sub-sampling, reading only the stored field.
        /// </summary>
        public string VerticalSubSamplingState
        {
            get => _verticalSubSampling.Representation;
            set
            {
                SetPropertyIfStable(_verticalSubSampling,
                    () => ViewExecutorModule.ChangeVerticalSubSamplingInState((int)_verticalSubSampling.Value));
            }
        }

        public float VerticalSubSamplingMin
        {
            get { return _verticalSubSamplingMin; }
            set { SetProperty(ref _verticalSubSamplingMin, value); }
        }

        public float VerticalSubSamplingMax
        {
            get { return _verticalSubSamplingMax; }
            set { SetProperty(ref _verticalSubSamplingMax, value); }
        }

        /// <summary>
        /// Exposure time is rounded to a whole number like binning, so "1234.6" becomes "1235". The
        /// limits stay doubles, and the device later receives the stored float value.
        /// </summary>
        public string ExposureTimeText
        {
            get => _exposureTime.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _exposureTime, value);
            }
        }


        /// <summary>
        /// Same rounding as ExposureTimeText, followed by the store, the NaN check and a float
        /// device write validated under ExposureTimeText.
        /// </summary>
        public string ExposureTime
        {
            get => _exposureTime.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? Math.Round(parsedValue).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _exposureTime, value))
                {
                    return;
                }

                if (float.IsNaN(_exposureTime.Value))
                {
                    return;
                }

                SetWhenAvailable(_exposureTime,
                    () => ViewExecutorModule.ChangeExposureTimeInDeviceAsync(_exposureTime.Value,
                        _isRealTimeInputEnabled, IsValid("ExposureTimeText")));
            }
        }

        /// <summary>
        /// Pushes the current exposure time into state; the assigned value is not used.
        /// </summary>
        public string ExposureTimeState
        {
            get => _exposureTime.Representation;
            set
            {
                SetPropertyIfStable(_exposureTime,
                    () => ViewExecutorModule.ChangeExposureTimeInState(_exposureTime.Value));
            }
        }

        /// <summary>
        /// Doubles, unlike the other bounds, and compared against the model with the same 0.0001
        /// tolerance.
        /// </summary>
        public double ExposureTimeMin
        {
            get { return _exposureTimeMin; }
            set { SetProperty(ref _exposureTimeMin, value); }
        }

        public double ExposureTimeMax
        {
            get { return _exposureTimeMax; }
            set { SetProperty(ref _exposureTimeMax, value); }
        }

        /// <summary>
        /// Width is snapped down to a multiple of 4 and then capped at WidthMax. For "1283.7",
        /// rounding gives 1284 and 1284 / 4 * 4 stays 1284. With a sensor width of 1920 and an
        /// offset of 640, WidthMax is 1280.0001, so Math.Min picks it and the int cast gives 1280.
        /// Integer division truncates toward zero, so 1283 snaps to 1280 and -5 to -4. The cap is
        /// applied after snapping, so a cap such as 1922 yields a width that is not a multiple of
        /// 4.
        /// </summary>
        public string WidthText
        {
            get => _width.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min((int)Math.Round(parsedValue) / 4 * 4, WidthMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _width,
                    value);
            }
        }


        /// <summary>
        /// Applies the same snap and cap as WidthText, then the device write. The cap reads
        /// _offsetX, so the offset must already be in place before a width is assigned;
        /// OnViewExecutorChange orders its updates for that reason.
        /// </summary>
        public string Width
        {
            get => _width.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min((int)Math.Round(parsedValue) / 4 * 4, WidthMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _width, value))
                {
                    return;
                }

                if (float.IsNaN(_width.Value))
                {
                    return;
                }

                SetWhenAvailable(_width,
                    () => ViewExecutorModule.ChangeWidthInDeviceAsync((int)_width.Value, _isRealTimeInputEnabled,
                        IsValid("WidthText")));
            }
        }

        /// <summary>
        /// Sends the stored, already capped width to state.
        /// </summary>
        public string WidthState
        {
            get => _width.Representation;
            set { SetPropertyIfStable(_width, () => ViewExecutorModule.ChangeWidthInState((int)_width.Value)); }
        }

        public float WidthMin
        {
            get { return _widthMin; }
            set { SetProperty(ref _widthMin, value); }
        }

        /// <summary>
        /// The widest width that fits beside the current X offset. The added 0.0001 keeps a result
        /// that should be whole, but lands a hair below it in float arithmetic, from being cut to
        /// one less by the int cast in the setters. For example, 1920 - 640 + 0.0001 casts to 1280.
        /// </summary>
        public float WidthMax => _maxWidthOfAoI - _offsetX.Value + 0.0001f;

        /// <summary>
        /// Snaps and caps height the same way as width, using HeightMax.
        /// </summary>
        public string HeightText
        {
            get => _height.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min((int)Math.Round(parsedValue) / 4 * 4, HeightMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _height,
                    value);
            }
        }


        /// <summary>
        /// Snap, cap, store, skip NaN, then the device write. The cap depends on _offsetY, so the Y
        /// offset must be set first.
        /// </summary>
        public string Height
        {
            get => _height.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min((int)Math.Round(parsedValue) / 4 * 4, HeightMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _height, value))
                {
                    return;
                }

                if (float.IsNaN(_height.Value))
                {
                    return;
                }

                SetWhenAvailable(_height,
                    () => ViewExecutorModule.ChangeHeightInDeviceAsync((int)_height.Value, _isRealTimeInputEnabled,
                        IsValid("HeightText")));
            }
        }

        /// <summary>
        /// Sends the stored, already capped height to state.
        /// </summary>
        public string HeightState
        {
            get => _height.Representation;
            set { SetPropertyIfStable(_height, () => ViewExecutorModule.ChangeHeightInState((int)_height.Value)); }
        }

        public float HeightMin
        {
            get { return _heightMin; }
            set { SetProperty(ref _heightMin, value); }
        }

        /// <summary>
        /// Vertical counterpart of WidthMax: the tallest height that fits below the current Y
        /// offset. For example, 1080 - 200 + 0.0001 gives 880 after the cast.
        /// </summary>
        public float HeightMax => _maxHeightOfAoI - _offsetY.Value + 0.0001f;

        /// <summary>
        /// Offsets are snapped to multiples of 4 like the size and capped by OffsetXMax, so
        /// widening the AoI lowers the allowed offset and narrowing it raises it.
        /// </summary>
        public string OffsetXText
        {
            get => _offsetX.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min((int)Math.Round(parsedValue) / 4 * 4, OffsetXMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _offsetX,
                    value);
            }
        }


        /// <summary>
        /// Same snap and cap as OffsetXText, followed by the device write validated under
        /// OffsetXText.
        /// </summary>
        public string OffsetX
        {
            get => _offsetX.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min((int)Math.Round(parsedValue) / 4 * 4, OffsetXMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _offsetX, value))
                {
                    return;
                }

                if (float.IsNaN(_offsetX.Value))
                {
                    return;
                }

                SetWhenAvailable(_offsetX,
                    () => ViewExecutorModule.ChangeOffsetXInDeviceAsync((int)_offsetX.Value, _isRealTimeInputEnabled,
                        IsValid("OffsetXText")));
            }
        }

        /// <summary>
        /// Sends the stored X offset to state.
        /// </summary>
        public string OffsetXState
        {
            get => _offsetX.Representation;
            set { SetPropertyIfStable(_offsetX, () => ViewExecutorModule.ChangeOffsetXInState((int)_offsetX.Value)); }
        }

        public float OffsetXMin
        {
            get { return _offsetXMin; }
            set { SetProperty(ref _offsetXMin, value); }
        }

        /// <summary>
        /// The largest X offset that leaves room for the current width. For example, 1920 - 1280 +
        /// 0.0001 allows 640. Width and X offset cap each other through this value and WidthMax.
        /// </summary>
        public float OffsetXMax => _maxWidthOfAoI - _width.Value + 0.0001f;

        /// <summary>
        /// Snaps the Y offset to a multiple of 4 and caps it at OffsetYMax.
        /// </summary>
        public string OffsetYText
        {
            get => _offsetY.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min(((int)Math.Round(parsedValue) / 4 * 4), OffsetYMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                SetProperty(ref _offsetY,
                    value);
            }
        }


        /// <summary>
        /// Snap, cap, store, skip NaN, then the device write validated under OffsetYText.
        /// </summary>
        public string OffsetY
        {
            get => _offsetY.Representation;
            set
            {
                value = double.TryParse(value, out var parsedValue)
                    ? ((int)Math.Min(((int)Math.Round(parsedValue) / 4 * 4), OffsetYMax)).ToString(CultureInfo.InvariantCulture)
                    : value;
                if (!SetProperty(ref _offsetY, value))
                {
                    return;
                }

                if (float.IsNaN(_offsetY.Value))
                {
                    return;
                }

                SetWhenAvailable(_offsetY,
                    () => ViewExecutorModule.ChangeOffsetYInDeviceAsync((int)_offsetY.Value, _isRealTimeInputEnabled,
                        IsValid("OffsetYText")));
            }
        }

        /// <summary>
        /// Sends the stored Y offset to state.
        /// </summary>
        public string OffsetYState
        {
            get => _offsetY.Representation;
            set { SetPropertyIfStable(_offsetY, () => ViewExecutorModule.ChangeOffsetYInState((int)_offsetY.Value)); }
        }

        public float OffsetYMin
        {
            get { return _offsetYMin; }
            set { SetProperty(ref _offsetYMin, value); }
        }

        /// <summary>
        /// The largest Y offset that leaves room for the current height, mirroring OffsetXMax.
        /// </summary>
        public float OffsetYMax => _maxHeightOfAoI - _height.Value + 0.0001f;

        /// <summary>
        /// No change notice is raised for the derived caps. They are recomputed each time a size or
        /// offset setter runs, so a new sensor extent takes effect on the next assignment.
        /// </summary>
        public float MaxWidthOfAoI
        {
            get { return _maxWidthOfAoI; }
            set { SetProperty(ref _maxWidthOfAoI, value); }
        }

        public float MaxHeightOfAoI
        {
            get { return _maxHeightOfAoI; }
            set { SetProperty(ref _maxHeightOfAoI, value); }
        }

        /// <summary>
        /// Starts ReadValues without waiting for it, so registration returns before any limit has
        /// been read.
        /// </summary>
        public override void PostRegistration()
        {
            ReadValues();
        }

        /// <summary>
        /// All seven boundary queries start before any is awaited, so they can overlap, and each
        /// adds its rules to Rules as it finishes. The finally block requests the current values
        /// even if a query fails; after it runs, the failure still propagates out of ReadValues
        /// through Task.WhenAll.
        /// </summary>
        private async Task ReadValues()
        {
            var tasks = new List<Task>
            {
                GetExposureTimeBoundaries(),
                GetFrameRateBoundaries(),
                GetGainBoundaries(),
                GetGammaBoundaries(),
                GetBinningBoundaries(),
                GetSubSamplingBoundaries(),
                GetAoIBoundaries()
            };
            try
            {
                await Task.WhenAll(tasks);
            }
            finally
            {
                ViewExecutorModule.GetValuesFromDevice();
            }
        }

        /// <summary>
        /// Reads the six AoI limits one after another and registers one range rule per field. The
        /// offset rules use the full sensor width or height as their upper bound, not the space
        /// left beside the current size; the tighter cap comes from the setters through OffsetXMax
        /// and OffsetYMax.
        /// </summary>
        private async Task GetAoIBoundaries()
        {
            var widthMin = await ViewExecutorModule.GetWidthAoIMin();
            var widthMaxAoI = await ViewExecutorModule.GetWidthMax();
            var offsetXMin = await ViewExecutorModule.GetOffsetXMin();
            var heightMin = await ViewExecutorModule.GetHeightMin();
            var heightMaxAoI = await ViewExecutorModule.GetHeightMax();
            var offsetYMin = await ViewExecutorModule.GetOffsetYMin();
            // The rule names match the strings that the focus-lost handlers and setters pass to
            // IsValid, and each lambda reads the field's current Value when the rule is evaluated.
            Rules.AddRange("WidthText", Localization.CameraProperties_Validation_Width,
                widthMin,
                widthMaxAoI, x => x._width.Value);
            Rules.AddRange("OffsetXText", Localization.CameraProperties_Validation_OffsetX,
                offsetXMin,
                widthMaxAoI,
                x => x._offsetX.Value);
            Rules.AddRange("HeightText", Localization.CameraProperties_Validation_Height,
                heightMin,
                heightMaxAoI, x => x._height.Value);
            Rules.AddRange("OffsetYText", Localization.CameraProperties_Validation_OffsetY,
                offsetYMin,
                heightMaxAoI,
                x => x._offsetY.Value);
        }

        /// <summary>
        /// When the view executor reports that sub-sampling is not allowed, no sub-sampling rules
        /// are registered under either name.
        /// </summary>
        private async Task GetSubSamplingBoundaries()
        {
            if (await ViewExecutorModule.IsSubSamplingAllowed())
            {
                var horizontalSubSamplingMin = await ViewExecutorModule.GetHorizontalSubSamplingMin();
                var horizontalSubSamplingMax = await ViewExecutorModule.GetHorizontalSubSamplingMax();
                Rules.AddRange("HorizontalSubSamplingText",
                    Localization.CameraProperties_Validation_HorizontalSubSampling, horizontalSubSamplingMin,
                    horizontalSubSamplingMax,
                    x => x._horizontalSubSampling.Value);

                var verticalSubSamplingMin = await ViewExecutorModule.GetVerticalSubSamplingMin();
                var verticalSubSamplingMax = await ViewExecutorModule.GetVerticalSubSamplingMax();
                Rules.AddRange("VerticalSubSamplingText", Localization.CameraProperties_Validation_VerticalSubSampling,
                    verticalSubSamplingMin,
                    verticalSubSamplingMax, x => x._verticalSubSampling.Value);
            }
        }

        /// <summary>
        /// When binning is not allowed, neither binning rule is added. The horizontal limits are
        /// read and registered before the vertical ones.
        /// </summary>
        private async Task GetBinningBoundaries()
        {
            if (await ViewExecutorModule.IsBinningAllowed())
            {
                var horizontalBinningMin = await ViewExecutorModule.GetHorizontalBinningMin();
                var horizontalBinningMax = await ViewExecutorModule.GetHorizontalBinningMax();
                Rules.AddRange("HorizontalBinningText", Localization.CameraProperties_Validation_HorizontalBinning,
                    horizontalBinningMin,
                    horizontalBinningMax, x => x._horizontalBinning.Value);
                var verticalBinningMin = await ViewExecutorModule.GetVerticalBinningMin();
                var verticalBinningMax = await ViewExecutorModule.GetVerticalBinningMax();
                Rules.AddRange("VerticalBinningText", Localization.CameraProperties_Validation_VerticalBinning,
                    verticalBinningMin,
                    verticalBinningMax, x => x._verticalBinning.Value);
            }
        }

        /// <summary>
        /// Gamma, gain, exposure time and frame rate each read a minimum, then a maximum, and add
        /// one rule under their Text property name.
        /// </summary>
        private async Task GetGammaBoundaries()
        {
            var gammaMin = await ViewExecutorModule.GetGammaMin();
            var gammaMax = await ViewExecutorModule.GetGammaMax();
            Rules.AddRange("GammaText", Localization.CameraProperties_Validation_Gamma, gammaMin,
                gammaMax, x => x._gamma.Value);
        }

        private async Task GetGainBoundaries()
        {
            var gainMin = await ViewExecutorModule.GetGainMin();
            var gainMax = await ViewExecutorModule.GetGainMax();
            Rules.AddRange("GainText", Localization.CameraProperties_Validation_Gain, gainMin,
                gainMax, x => x._gain.Value);
        }

        private async Task GetExposureTimeBoundaries()
        {
            var exposureTimeMin = await ViewExecutorModule.GetExposureTimeMin();
            var exposureTimeMax = await ViewExecutorModule.GetExposureTimeMax();
            Rules.AddRange("ExposureTimeText", Localization.CameraProperties_Validation_ExposureTime, exposureTimeMin,
                exposureTimeMax, x => x._exposureTime.Value);
        }
        
        private async Task GetFrameRateBoundaries()
        {
            var frameRateMin = await ViewExecutorModule.GetFrameRateMin();
            var frameRateMax = await ViewExecutorModule.GetFrameRateMax();
            Rules.AddRange("FrameRateText", Localization.CameraProperties_Validation_FrameRate, frameRateMin,
                frameRateMax, x => x._frameRate.Value);
        }

        /// <summary>
        /// Copies a model snapshot into the properties one setting at a time, only where it
        /// differs, and ignores a null model. Floats count as different beyond 0.0001. Assignments
        /// go through the public setters, so the same rounding, snapping, capping and state or
        /// device calls run as for typed input. Numbers are formatted with the current culture
        /// because those setters parse with double.TryParse, which reads the current culture.
        /// </summary>
        public override void OnViewExecutorChange(CameraPropertiesWidgetModel model)
        {
            if (model == null)
            {
                return;
            }

            if (IsBinningAllowed != model.IsBinningAllowed)
            {
                IsBinningAllowed = model.IsBinningAllowed;
            }

            if (IsSubSamplingAllowed != model.IsSubSamplingAllowed)
            {
                IsSubSamplingAllowed = model.IsSubSamplingAllowed;
            }

            // Updated before any value, so the device writes triggered by the assignments below
            // carry the model's real-time flag.
            if (IsRealTimeInputEnabled != model.IsRealTimeInputEnabled)
            {
                IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
            }

            // The comparison reads the field directly, while the assignment goes through the
            // setter, which rounds exposure time to a whole number.
            if (Math.Abs(_exposureTime.Value - model.ExposureTime) > 0.0001)
            {
                ExposureTime = model.ExposureTime.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(ExposureTimeMin - model.ExposureTimeMin) > 0.0001)
            {
                ExposureTimeMin = model.ExposureTimeMin;
            }

            if (Math.Abs(ExposureTimeMax - model.ExposureTimeMax) > 0.0001)
            {
                ExposureTimeMax = model.ExposureTimeMax;
            }

            if (Math.Abs(FrameRateMin - model.FrameRateMin) > 0.0001)
            {
                FrameRateMin = model.FrameRateMin;
            }

            if (Math.Abs(FrameRateMax - model.FrameRateMax) > 0.0001)
            {
                FrameRateMax = model.FrameRateMax;
            }

            if (Math.Abs(_frameRate.Value - model.FrameRate) > 0.0001)
            {
                FrameRate = model.FrameRate.ToString(CultureInfo.CurrentCulture);
            }


            // Lists are compared by reference, so any new list instance from the model replaces
            // the current one.
            if (AutoExposureOptions != model.AutoExposureOptions)
            {
                AutoExposureOptions = model.AutoExposureOptions;
            }

            if (BinningOptions != model.BinningOptions)
            {
                BinningOptions = model.BinningOptions;
            }

            if (AutoGainOptions != model.AutoExposureOptions)
            {
                AutoGainOptions = model.AutoExposureOptions;
            }

            // The selection setters forward to state and device, so each differing selection from
            // the model triggers those calls as well.
            if (SelectedAutoExposureOption != model.SelectedAutoExposureOption)
            {
                SelectedAutoExposureOption = model.SelectedAutoExposureOption;
            }

            if (SelectedHorizontalBinningOption != model.SelectedHorizontalBinningOption)
            {
                SelectedHorizontalBinningOption = model.SelectedHorizontalBinningOption;
            }

            if (SelectedVerticalBinningOption != model.SelectedVerticalBinningOption)
            {
                SelectedVerticalBinningOption = model.SelectedVerticalBinningOption;
            }

            // The frame-rate switch and both mirror switches also write to device and state when
            // they are assigned here.
            if (IsFrameRateEnabled != model.IsFrameRateEnabled)
            {
                IsFrameRateEnabled = model.IsFrameRateEnabled;
            }

            if (IsMirrorAroundX != model.IsMirrorAroundX)
            {
                IsMirrorAroundX = model.IsMirrorAroundX;
            }

            if (IsMirrorAroundY != model.IsMirrorAroundY)
            {
                IsMirrorAroundY = model.IsMirrorAroundY;
            }

            if (Math.Abs(GainMin - model.GainMin) > 0.0001)
            {
                GainMin = model.GainMin;
            }

            if (Math.Abs(GainMax - model.GainMax) > 0.0001)
            {
                GainMax = model.GainMax;
            }

            if (Math.Abs(_gain.Value - model.Gain) > 0.0001)
            {
                Gain = model.Gain.ToString(CultureInfo.CurrentCulture);
            }

            if (SelectedAutoGainOption != model.SelectedAutoGainOption)
            {
                SelectedAutoGainOption = model.SelectedAutoGainOption;
            }

            if (Math.Abs(GammaMin - model.GammaMin) > 0.0001)
            {
                GammaMin = model.GammaMin;
            }

            if (Math.Abs(GammaMax - model.GammaMax) > 0.0001)
            {
                GammaMax = model.GammaMax;
            }

            if (Math.Abs(_gamma.Value - model.Gamma) > 0.0001)
            {
                Gamma = model.Gamma.ToString(CultureInfo.CurrentCulture);
            }

            // For binning and sub-sampling, the bounds are updated before the value.
            if (Math.Abs(HorizontalBinningMin - model.HorizontalBinningMin) > 0.0001)
            {
                HorizontalBinningMin = model.HorizontalBinningMin;
            }

            if (Math.Abs(HorizontalBinningMax - model.HorizontalBinningMax) > 0.0001)
            {
                HorizontalBinningMax = model.HorizontalBinningMax;
            }

            if (Math.Abs(_horizontalBinning.Value - model.HorizontalBinning) > 0.0001)
            {
                HorizontalBinning = model.HorizontalBinning.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(VerticalBinningMin - model.VerticalBinningMin) > 0.0001)
            {
                VerticalBinningMin = model.VerticalBinningMin;
            }

            if (Math.Abs(VerticalBinningMax - model.VerticalBinningMax) > 0.0001)
            {
                VerticalBinningMax = model.VerticalBinningMax;
            }

            if (Math.Abs(_verticalBinning.Value - model.VerticalBinning) > 0.0001)
            {
                VerticalBinning = model.VerticalBinning.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(HorizontalSubSamplingMin - model.HorizontalSubSamplingMin) > 0.0001)
            {
                HorizontalSubSamplingMin = model.HorizontalSubSamplingMin;
            }

            if (Math.Abs(HorizontalSubSamplingMax - model.HorizontalSubSamplingMax) > 0.0001)
            {
                HorizontalSubSamplingMax = model.HorizontalSubSamplingMax;
            }

            if (Math.Abs(_horizontalSubSampling.Value - model.HorizontalSubSampling) > 0.0001)
            {
                HorizontalSubSampling = model.HorizontalSubSampling.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(VerticalSubSamplingMin - model.VerticalSubSamplingMin) > 0.0001)
            {
                VerticalSubSamplingMin = model.VerticalSubSamplingMin;
            }

            if (Math.Abs(VerticalSubSamplingMax - model.VerticalSubSamplingMax) > 0.0001)
            {
                VerticalSubSamplingMax = model.VerticalSubSamplingMax;
            }

            if (Math.Abs(_verticalSubSampling.Value - model.VerticalSubSampling) > 0.0001)
            {
                VerticalSubSampling = model.VerticalSubSampling.ToString(CultureInfo.CurrentCulture);
            }
            
            if (Math.Abs(WidthMin - model.WidthMin) > 0.0001)
            {
                WidthMin = model.WidthMin;
            }
            
            
            // The sensor extent changes before any size or offset, because WidthMax and
            // OffsetXMax, which cap those setters, are computed from MaxWidthOfAoI.
            if (Math.Abs(MaxWidthOfAoI - model.MaxWidthOfAoI) > 0.0001)
            {
                MaxWidthOfAoI = model.MaxWidthOfAoI;
            }
            
            // A smaller offset goes first, so that the size is not cut to fit the old offset.
            if (model.OffsetX < _offsetX.Value)
            {
                // Example: the sensor is 1920 wide, the current offset is 640 with width 1280, and
                // the model has offset 0 with width 1920. The offset drops to 0 here (its cap is
                // 1920 - 1280 = 640), then the width cap becomes 1920 - 0, so 1920 is kept. In the
                // other order, the width would be cut to 1280.
                OffsetX = model.OffsetX.ToString(CultureInfo.CurrentCulture);
            }

            // Width is set after an offset that shrinks but before one that grows.
            if (Math.Abs(_width.Value - model.Width) > 0.0001)
            {
                Width = model.Width.ToString(CultureInfo.CurrentCulture);
            }

            // The minimum only bounds the slider, so updating it between width and offset leaves
            // both caps unchanged.
            if (Math.Abs(OffsetXMin - model.OffsetXMin) > 0.0001)
            {
                OffsetXMin = model.OffsetXMin;
            }
            
            // Handles an offset that grew. Example: going from offset 0 and width 1920 to offset
            // 640 and width 1280, the width becomes 1280 first, so OffsetXMax is 640.0001 and 640
            // survives. Set before the width, the offset would have been capped to 0.
            if (Math.Abs(_offsetX.Value - model.OffsetX) > 0.0001)
            {
                OffsetX = model.OffsetX.ToString(CultureInfo.CurrentCulture);
            }
            if (Math.Abs(HeightMin - model.HeightMin) > 0.0001)
            {
                HeightMin = model.HeightMin;
            }
            
            
            // The vertical extent is updated before height and Y offset, for the same reason as
            // the horizontal one.
            if (Math.Abs(MaxHeightOfAoI - model.MaxHeightOfAoI) > 0.0001)
            {
                MaxHeightOfAoI = model.MaxHeightOfAoI;
            }
            
            // The vertical AoI follows the same order: a shrinking Y offset, then the height, then
            // a growing Y offset.
            if (model.OffsetY < _offsetY.Value)
            {
                OffsetY = model.OffsetY.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_height.Value - model.Height) > 0.0001)
            {
                Height = model.Height.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(OffsetYMin - model.OffsetYMin) > 0.0001)
            {
                OffsetYMin = model.OffsetYMin;
            }
            
            // A Y offset that grew is applied here, after the height, so OffsetYMax already
            // reflects the new height.
            if (Math.Abs(_offsetY.Value - model.OffsetY) > 0.0001)
            {
                OffsetY = model.OffsetY.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Copied from the model in OnViewExecutorChange. GetSubSamplingBoundaries checks the same
        /// condition through the view executor when it registers rules.
        /// </summary>
        public bool IsSubSamplingAllowed
        {
            get { return _isSubSamplingAllowed; }
            set { SetProperty(ref _isSubSamplingAllowed, value); }
        }
    }
}
