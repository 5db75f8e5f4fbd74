/*
 * Declares what a camera-properties widget can ask of its executor, bound to a
 * CameraPropertiesWidgetModel through IWidgetViewExecutor. Most settings come as a pair: a
 * synchronous InState method that takes only the new value, and a Task-returning InDevice method
 * that also takes an isRealTimeInputEnabled flag. Numeric InDevice methods take an isValid flag as
 * well, while the toggle and option-string ones do not. Bounds for numeric settings are returned
 * as Tasks, so callers await them before using a range.
 */
using GenICamDriverModule.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using System.Threading.Tasks;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    public interface ICameraPropertiesWidgetViewExecutor : IWidgetViewExecutor<CameraPropertiesWidgetModel>
    {
        /// <summary>
        /// SetToDevice can be awaited, but GetValuesFromDevice returns void, so a caller cannot
        /// await the end of the read through this interface.
        /// </summary>
        Task SetToDevice();

        void GetValuesFromDevice();

        void ChangeExposureTimeInState(float exposureTimeValue);
        Task ChangeExposureTimeInDeviceAsync(float exposureTimeValue, bool isRealTimeInputEnabled, bool isValid);
        /// <summary>
        /// Exposure bounds come back as double while the exposure setters take float, so a caller
        /// comparing a value to these limits works across the two types.
        /// </summary>
        Task<double> GetExposureTimeMin();
        Task<double> GetExposureTimeMax();

        void SetRealTimeInput(bool value);

        void SetSelectedAutoExposureOptionInState(string value);
        /// <summary>
        /// String option setters take no isValid flag, unlike the numeric device setters; the gain
        /// and binning option setters have the same shape.
        /// </summary>
        Task SetSelectedAutoExposureOptionInDevice(string value, bool isRealTimeInputEnabled);

        Task<float> GetFrameRateMin();
        Task<float> GetFrameRateMax();
        Task ChangeFrameRateInDeviceAsync(float frameRateValue, bool isRealTimeInputEnabled, bool isValid);
        void ChangeFrameRateInState(float frameRateValue);

        void SetFrameRateEnabledInState(bool value);
        Task SetFrameRateEnabledInDeviceAsync(bool value, bool isRealTimeInputEnabled);


        void SetSelectedAutoGainOptionInState(string value);
        Task SetSelectedAutoGainOptionInDevice(string value, bool isRealTimeInputEnabled);

        void ChangeGainInState(float gainValue);
        Task ChangeGainInDeviceAsync(float gainValue, bool isRealTimeInputEnabled, bool isValid);
        Task<float> GetGainMin();
        Task<float> GetGainMax();


        void ChangeGammaInState(float gammaValue);
        Task ChangeGammaInDeviceAsync(float gammaValue, bool isRealTimeInputEnabled, bool isValid);
        Task<float> GetGammaMin();
        Task<float> GetGammaMax();


        void ChangeHorizontalBinningInState(int horizontalBinningValue);
        Task ChangeHorizontalBinningInDeviceAsync(int horizontalBinningValue, bool isRealTimeInputEnabled, bool isValid);
        Task<int> GetHorizontalBinningMin();
        Task<int> GetHorizontalBinningMax();

        void SetSelectedHorizontalBinningOptionInState(string selectedHorizontalBinningOption);
        Task SetSelectedHorizontalBinningOptionInDevice(string selectedHorizontalBinningOption, bool isRealTimeInputEnabled);


        /// <summary>
        /// Binning has a boolean availability query returned as a Task, kept apart from its
        /// per-axis bounds, and sub-sampling follows the same pattern.
        /// </summary>
        Task<bool> IsBinningAllowed();

        Task<int> GetVerticalBinningMin();
        Task<int> GetVerticalBinningMax();

        void ChangeVerticalBinningInState(int verticalBinningValue);
        Task ChangeVerticalBinningInDeviceAsync(int verticalBinningValue, bool isRealTimeInputEnabled, bool isValid);

        void SetSelectedVerticalBinningOptionInState(string selectedVerticalBinningOption);
        Task SetSelectedVerticalBinningOptionInDevice(string selectedVerticalBinningOption, bool isRealTimeInputEnabled);


        void ChangeVerticalSubSamplingInState(int value);
        Task ChangeVerticalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid);

        void ChangeHorizontalSubSamplingInState(int value);
        Task ChangeHorizontalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid);


        Task<bool> IsSubSamplingAllowed();

        Task<int> GetHorizontalSubSamplingMin();
        Task<int> GetHorizontalSubSamplingMax();
        Task<int> GetVerticalSubSamplingMin();
        Task<int> GetVerticalSubSamplingMax();


        /// <summary>
        /// Mirror settings are bool toggles, so their device setters take only the value and the
        /// realtime flag.
        /// </summary>
        Task SetIsMirrorAroundXInDeviceAsync(bool value, bool isRealTimeInputEnabled);
        void SetIsMirrorAroundXInState(bool value);

        Task SetIsMirrorAroundYInDeviceAsync(bool value, bool isRealTimeInputEnabled);
        void SetIsMirrorAroundYInState(bool value);


        /// <summary>
        /// The width minimum is named GetWidthAoIMin while the maximum is GetWidthMax; both return
        /// int.
        /// </summary>
        Task<int> GetWidthAoIMin();
        Task<int> GetWidthMax();
        void ChangeWidthInState(int widthValue);
        Task ChangeWidthInDeviceAsync(int widthValue, bool isRealTimeInputEnabled, bool isValid);

        void ChangeOffsetXInState(int offsetXValue);
        Task ChangeOffsetXInDeviceAsync(int offsetXValue, bool isRealTimeInputEnabled, bool isValid);
        /// <summary>
        /// Offsets declare only a minimum getter here, with no matching maximum; OffsetY below has
        /// the same shape.
        /// </summary>
        Task<int> GetOffsetXMin();



        Task<int> GetHeightMin();
        Task<int> GetHeightMax();
        void ChangeHeightInState(int heightValue);
        Task ChangeHeightInDeviceAsync(int heightValue, bool isRealTimeInputEnabled, bool isValid);

        void ChangeOffsetYInState(int offsetYValue);
        Task ChangeOffsetYInDeviceAsync(int offsetYValue, bool isRealTimeInputEnabled, bool isValid);
        Task<int> GetOffsetYMin();
    }
}
