/*
 * Links the camera properties widget model to a GenICam device controller, which each method looks
 * up from the injected holder by the widget's ElectronicId. Most settings come as a pair of
 * methods. An InState method writes one model field and hands the model to PropagateModelChange.
 * An InDevice method sends the value to the camera only when the caller says real-time input is on
 * and, for numeric values, that the value is valid. Min, max and allowed queries read the device
 * on a worker thread, then store and propagate the result. SetToDevice writes the whole model in a
 * fixed order and GetValuesFromDevice reads it all back. Writes that touch binning, subsampling or
 * image size stop grabbing first and restart it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.Model;
using GenICamDriverModule.Holders;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Resources;
using GenICamModuleSdk.Device;
using Unity;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// Model is created in PostConstructor and every other member dereferences it, so that method
    /// must run before any other. No method keeps the controller; each one fetches it again from
    /// ControllerHolder.
    /// </summary>
    public class CameraPropertiesWidgetViewExecutor : AbstractWidgetViewExecutor<CameraPropertiesWidgetModel>, ICameraPropertiesWidgetViewExecutor
    {
        /// <summary>
        /// Unity fills this in through the Dependency attribute. The private getter lets it be set
        /// from outside but read only inside this class.
        /// </summary>
        [Dependency]
        public IGenICamDeviceControllerHolder ControllerHolder { private get; set; }

        /// <summary>
        /// Builds the model with one context-menu item whose id, EActionID.GetValuesFromDevice, is
        /// the one ExecuteMenuItem matches. Only one auto option list is passed, followed by two
        /// Off values. The binning list has two entries and is followed by two Sum values. These
        /// localized strings are the same ones the converters below compare against, so the lists
        /// and the converters must stay in step.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new CameraPropertiesWidgetModel(
                new ActionButtonContextMenuItem[]
                {
                    new ActionButtonContextMenuItem(Localization.GetValuesFromDevice, (int)EActionID.GetValuesFromDevice)
                },
                false,
                new List<string> {
                    Localization.CameraProperties_AutoExposure_Off,
                    Localization.CameraProperties_AutoExposure_Once,
                    Localization.CameraProperties_AutoExposure_Continuous
                },
                Localization.CameraProperties_AutoExposure_Off,
                Localization.CameraProperties_AutoExposure_Off,
                new List<string> {
                    Localization.CameraProperties_Binning_Sum,
                    Localization.CameraProperties_Binning_Average
                },
                Localization.CameraProperties_Binning_Sum,
                Localization.CameraProperties_Binning_Sum
            );
        }

        /// <summary>
        /// Dispatches a context-menu action by id. Any id other than GetValuesFromDevice falls
        /// through the switch and does nothing.
        /// </summary>
        public override void ExecuteMenuItem(int actionId)
        {
            switch (actionId)
            {
                case (int)EActionID.GetValuesFromDevice:
                    GetValuesFromDevice();
                    break;
            }
        }

        /// <summary>
        /// Writes the whole model to the camera as one batch. Each lambda reads Model when it runs
        /// on the worker thread, not when the list is built. So the model values present at that
        /// moment are the ones sent.
        /// </summary>
        public async Task SetToDevice()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // IsGrabbing is read once before the stop, so the finally block restores exactly the
            // state seen here. A camera that was idle stays idle.
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            // One write after another: auto off before the exposure time, enabled before the frame rate, binning
            // and subsampling before the size.
            var writes = new List<Action>()
            {
                () => controller.SetAutoExposure(ConvertStringToAutoExposureOption(Model.SelectedAutoExposureOption)),
                () => controller.SetFrameRateEnabled(Model.IsFrameRateEnabled),
                () => controller.SetAutoGain(ConvertStringToAutoExposureOption(Model.SelectedAutoGainOption)),
                () => controller.SetGammaFactor(Model.Gamma),
                () => controller.SetMirrorAroundAxis(ECameraAxis.X, Model.IsMirrorAroundX),
                () => controller.SetMirrorAroundAxis(ECameraAxis.Y, Model.IsMirrorAroundY)
            };

            // Binning writes are queued only when the model flag is true. That flag is refreshed
            // by IsBinningAllowed. On each axis the mode is written before the factor.
            if (Model.IsBinningAllowed)
            {
                writes.AddRange(new List<Action>
                {
                    () => controller.SetBinningMode(ECameraDiagonals.X,ConvertStringToBinningOption(Model.SelectedHorizontalBinningOption)),
                    () => controller.SetBinning(ECameraDiagonals.X, Model.HorizontalBinning),
                    () => controller.SetBinningMode(ECameraDiagonals.Y, ConvertStringToBinningOption(Model.SelectedVerticalBinningOption)),
                    () => controller.SetBinning(ECameraDiagonals.Y, Model.VerticalBinning),
                });
            }

            // Subsampling follows the same rule, using the flag refreshed by IsSubSamplingAllowed.
            if (Model.IsSubSamplingAllowed)
            {
                writes.AddRange(new List<Action>
                {
                    () => controller.SetSubSampling(ECameraDiagonals.X, Model.HorizontalSubSampling),
                    () => controller.SetSubSampling(ECameraDiagonals.Y, Model.VerticalSubSampling)
                });
            }

            // Width, height and both offsets go to the device in one call, so all four must
            // already be consistent with each other in the model.
            writes.Add(() => controller.SetPixelSizeAndOffset(Model.Width, Model.Height, Model.OffsetX, Model.OffsetY));

            // Exposure time is queued only when the auto exposure selection equals the localized
            // Off text. Example: Continuous auto exposure, auto gain Off, frame rate disabled,
            // binning allowed and subsampling not allowed gives 6 base writes, 4 binning writes,
            // the size write and the gain write, 12 in all.
            if (Model.SelectedAutoExposureOption == Localization.CameraProperties_AutoExposure_Off)
            {
                writes.Add(() => controller.SetExposureTime(Model.ExposureTime));
            }

            // The frame rate value is queued only when the model has it enabled. The enable flag
            // itself is among the base writes, so it reaches the device first.
            if (Model.IsFrameRateEnabled)
            {
                writes.Add(() => controller.SetFrameRate(Model.FrameRate));
            }

            // Gain is compared against the auto exposure Off text because the auto gain selection
            // uses the same option strings.
            if (Model.SelectedAutoGainOption == Localization.CameraProperties_AutoExposure_Off)
            {
                writes.Add(() => controller.SetGainFactor(Model.Gain));
            }

            try
            {
                // All writes run in list order on one pool thread. If one throws, List.ForEach
                // stops, the remaining writes are skipped, and the exception reaches the caller
                // after the finally block runs.
                await Task.Run(() => writes.ForEach(write => write()));
            }
            finally
            {
                // Continuous shooting is restarted even when a write failed, but only if grabbing
                // was on before the batch.
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }
        
        /// <summary>
        /// Reads every setting back from the camera, synchronously on the calling thread. It
        /// propagates the model once at the end, so listeners see one change rather than one per
        /// field. Binning and subsampling are read only when the model's allowed flags are already
        /// true, so IsBinningAllowed and IsSubSamplingAllowed must run first for these fields to be
        /// refreshed.
        /// </summary>
        public void GetValuesFromDevice()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);           
            Model.ExposureTime = controller.GetExposureTime();
            // Device options other than One and Continuous map to the Off text, so the selection
            // always matches an entry of the auto option list.
            Model.SelectedAutoExposureOption = ConvertAutoExposureOptionToString(controller.GetAutoExposure());
            Model.Gain = controller.GetGainFactor();
            Model.SelectedAutoGainOption = ConvertAutoExposureOptionToString(controller.GetAutoGain());
            Model.FrameRate = controller.GetFrameRate();
            Model.IsFrameRateEnabled = controller.GetFrameRateEnabled();
            Model.Gamma = controller.GetGammaFactor();

            if (Model.IsBinningAllowed)
            {
                // Mode is read before factor on each axis, in the same order SetToDevice writes
                // them.
                Model.SelectedHorizontalBinningOption = ConvertBinningOptionToString(controller.GetBinningMode(ECameraDiagonals.X));
                Model.HorizontalBinning = controller.GetBinning(ECameraDiagonals.X);
                Model.SelectedVerticalBinningOption = ConvertBinningOptionToString(controller.GetBinningMode(ECameraDiagonals.Y));
                Model.VerticalBinning = controller.GetBinning(ECameraDiagonals.Y);
            }

            if (Model.IsSubSamplingAllowed)
            {
                Model.HorizontalSubSampling = controller.GetSubSampling(ECameraDiagonals.X);
                Model.VerticalSubSampling = controller.GetSubSampling(ECameraDiagonals.Y);
            }

            Model.IsMirrorAroundX = controller.GetMirrorAroundAxis(ECameraAxis.X);
            Model.IsMirrorAroundY = controller.GetMirrorAroundAxis(ECameraAxis.Y);
            // Width, offset X, height and offset Y are read one by one, while the device receives
            // them together through SetPixelSizeAndOffset.
            Model.Width = controller.GetWidth();
            Model.OffsetX = controller.GetOffsetX();
            Model.Height = controller.GetHeight();
            Model.OffsetY = controller.GetOffsetY();

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Maps a device option to its localized text. One becomes the Once text and Continuous the
        /// Continuous text; any other value, Off included, gives the Off text.
        /// </summary>
        private string ConvertAutoExposureOptionToString(ECameraSettingOption cameraSettingOption)
        {
            switch (cameraSettingOption)
            {
                case ECameraSettingOption.One:
                    return Localization.CameraProperties_AutoExposure_Once;
                case ECameraSettingOption.Continuous:
                    return Localization.CameraProperties_AutoExposure_Continuous;
                default:
                    return Localization.CameraProperties_AutoExposure_Off;
            }
        }

        /// <summary>
        /// Inverse of the method above, matching by exact string equality with the localized texts.
        /// A string that matches neither, null included, becomes Off. Auto gain strings go through
        /// this method too.
        /// </summary>
        private ECameraSettingOption ConvertStringToAutoExposureOption(string autoExposure)
        {
            if (autoExposure == Localization.CameraProperties_AutoExposure_Once)
            {
                return ECameraSettingOption.One;
            }
            else if (autoExposure == Localization.CameraProperties_AutoExposure_Continuous)
            {
                return ECameraSettingOption.Continuous;
            }

            return ECameraSettingOption.Off;
        }

        /// <summary>
        /// Only the localized Average text gives Average. Every other string, null included, gives
        /// Sum.
        /// </summary>
        private ECameraBinningMode ConvertStringToBinningOption(string binningMode)
        {
            if(binningMode == Localization.CameraProperties_Binning_Average)
            {
                return ECameraBinningMode.Average;
            }

            return ECameraBinningMode.Sum;
        }

        /// <summary>
        /// Average maps to its text and every other mode maps to the Sum text, so the result is
        /// always an entry of the binning list.
        /// </summary>
        private string ConvertBinningOptionToString(ECameraBinningMode binningMode)
        {
            if (binningMode == ECameraBinningMode.Average)
            {
                return Localization.CameraProperties_Binning_Average;
            }

            return Localization.CameraProperties_Binning_Sum;
        }

        /// <summary>
        /// Changes state only and never touches the device. Like every InState method here, it
        /// updates and propagates whatever the real-time input setting is.
        /// </summary>
        public void ChangeExposureTimeInState(float exposureTimeValue)
        {
            Model.ExposureTime = exposureTimeValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Returns without touching the device when real-time input is off or the caller marks the
        /// value invalid. Range checks are left to the caller. StartNew schedules on the current
        /// task scheduler, unlike Task.Run. AttachedToParent ties the write to an enclosing task
        /// only if that task allows attachment. Exposure time is written without stopping grabbing.
        /// </summary>
        public async Task ChangeExposureTimeInDeviceAsync(float exposureTimeValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() => controller.SetExposureTime(exposureTimeValue), TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Reads the lower exposure bound on a pool thread. After the await it stores the value in
        /// the model, propagates it and returns the same value.
        /// </summary>
        public async Task<double> GetExposureTimeMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            double exposureTimeMin = await Task.Run(() => controller.GetExposureTimeMin());
            Model.ExposureTimeMin = exposureTimeMin;
            PropagateModelChange(Model);
            return exposureTimeMin;
        }

        /// <summary>
        /// Same pattern as GetExposureTimeMin, for the upper bound.
        /// </summary>
        public async Task<double> GetExposureTimeMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            double exposureTimeMax = await Task.Run(() => controller.GetExposureTimeMax());
            Model.ExposureTimeMax = exposureTimeMax;
            PropagateModelChange(Model);
            return exposureTimeMax;
        }
        
        /// <summary>
        /// Only the model flag changes. The InDevice methods take real-time input as a parameter
        /// and do not read this flag.
        /// </summary>
        public void SetRealTimeInput(bool value)
        {
            Model.IsRealTimeInputEnabled = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Stores the localized text as given. It is converted to a device option only in
        /// SetSelectedAutoExposureOptionInDevice and SetToDevice.
        /// </summary>
        public void SetSelectedAutoExposureOptionInState(string value)
        {
            Model.SelectedAutoExposureOption = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// There is no validity flag here. An unrecognized string reaches the device as Off through
        /// the converter, and grabbing is not stopped.
        /// </summary>
        public async Task SetSelectedAutoExposureOptionInDevice(string value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() => controller.SetAutoExposure(ConvertStringToAutoExposureOption(value)), TaskCreationOptions.AttachedToParent);
        }

        public async Task<float> GetFrameRateMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The cast to float happens inside the worker lambda, before the value is stored as
            // FrameRateMin.
            float frameRateMin = await Task.Run(() => (float)controller.GetFrameRateMin());
            Model.FrameRateMin = frameRateMin;
            PropagateModelChange(Model);
            return frameRateMin;
        }

        public async Task<float> GetFrameRateMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            float frameRateMax = await Task.Run(() => (float)controller.GetFrameRateMax());
            Model.FrameRateMax = frameRateMax;
            PropagateModelChange(Model);
            return frameRateMax;
        }

        /// <summary>
        /// Uses the same gate as the other numeric device writes: nothing is sent unless real-time
        /// input is on and the value is valid.
        /// </summary>
        public async Task ChangeFrameRateInDeviceAsync(float frameRateValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() => controller.SetFrameRate(frameRateValue), TaskCreationOptions.AttachedToParent);
        }

        public void ChangeFrameRateInState(float frameRateValue)
        {
            Model.FrameRate = frameRateValue;
            PropagateModelChange(Model);
        }

        public void SetFrameRateEnabledInState(bool value)
        {
            Model.IsFrameRateEnabled = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Uses Task.Run rather than StartNew, so the write always goes to the thread pool and is
        /// never attached to a parent task.
        /// </summary>
        public async Task SetFrameRateEnabledInDeviceAsync(bool value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() => controller.SetFrameRateEnabled(value));
        }

        public void SetSelectedAutoGainOptionInState(string value)
        {
            Model.SelectedAutoGainOption = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// The gain option is converted with the auto exposure converter, so it must hold one of
        /// the auto exposure texts or it is written as Off.
        /// </summary>
        public async Task SetSelectedAutoGainOptionInDevice(string value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() => controller.SetAutoGain(ConvertStringToAutoExposureOption(value)), TaskCreationOptions.AttachedToParent);
        }

        public void ChangeGainInState(float gainValue)
        {
            Model.Gain = gainValue;
            PropagateModelChange(Model);
        }

        public async Task ChangeGainInDeviceAsync(float gainValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() => controller.SetGainFactor(gainValue), TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Gain bounds are cast to float on the worker thread, like the frame rate and gamma
        /// bounds.
        /// </summary>
        public async Task<float> GetGainMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            float gainMin = await Task.Run(() => (float)controller.GetGainMin());
            Model.GainMin = gainMin;
            PropagateModelChange(Model);
            return gainMin;
        }

        public async Task<float> GetGainMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            float gainMax = await Task.Run(() => (float)controller.GetGainMax());
            Model.GainMax = gainMax;
            PropagateModelChange(Model);
            return gainMax;
        }

        public void ChangeGammaInState(float gammaValue)
        {
            Model.Gamma = gammaValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Gamma is written without stopping grabbing. The call is skipped under the same real-time
        /// and validity gate as the other numeric settings.
        /// </summary>
        public async Task ChangeGammaInDeviceAsync(float gammaValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() => controller.SetGammaFactor(gammaValue), TaskCreationOptions.AttachedToParent);
        }

        public async Task<float> GetGammaMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            float gammaMin = await Task.Run(() => (float)controller.GetGammaMin());
            Model.GammaMin = gammaMin;
            PropagateModelChange(Model);
            return gammaMin;
        }

        public async Task<float> GetGammaMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            float gammaMax = await Task.Run(() => (float)controller.GetGammaMax());
            Model.GammaMax = gammaMax;
            PropagateModelChange(Model);
            return gammaMax;
        }

        public void ChangeHorizontalBinningInState(int horizontalBinningValue)
        {
            Model.HorizontalBinning = horizontalBinningValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Stops grabbing on the calling thread before queuing the binning write. The finally block
        /// restarts continuous shooting only if grabbing was running, even when the write throws.
        /// </summary>
        public async Task ChangeHorizontalBinningInDeviceAsync(int horizontalBinningValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetBinning(ECameraDiagonals.X, horizontalBinningValue), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        /// <summary>
        /// Binning bounds are read per axis. ECameraDiagonals.X is used for the horizontal values
        /// and Y for the vertical ones.
        /// </summary>
        public async Task<int> GetHorizontalBinningMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int horizontalBinningMin = await Task.Run(() => controller.GetBinningMin(ECameraDiagonals.X));
            Model.HorizontalBinningMin = horizontalBinningMin;
            PropagateModelChange(Model);
            return horizontalBinningMin;
        }

        public async Task<int> GetHorizontalBinningMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int horizontalBinningMax = await Task.Run(() => controller.GetBinningMax(ECameraDiagonals.X));
            Model.HorizontalBinningMax = horizontalBinningMax;
            PropagateModelChange(Model);
            return horizontalBinningMax;
        }

        public void SetSelectedHorizontalBinningOptionInState(string selectedHorizontalBinningOption)
        {
            Model.SelectedHorizontalBinningOption = selectedHorizontalBinningOption;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// The binning mode gets the same stop-and-restart handling as the binning factor.
        /// </summary>
        public async Task SetSelectedHorizontalBinningOptionInDevice(string selectedHorizontalBinningOption, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetBinningMode(ECameraDiagonals.X, ConvertStringToBinningOption(selectedHorizontalBinningOption)), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        /// <summary>
        /// Refreshes the flag that SetToDevice and GetValuesFromDevice check before touching
        /// binning at all.
        /// </summary>
        public async Task<bool> IsBinningAllowed()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            bool isBinningAllowed = await Task.Run(() => controller.GetBinningAllowed());
            Model.IsBinningAllowed = isBinningAllowed;
            PropagateModelChange(Model);
            return isBinningAllowed;
        }

        public async Task<int> GetVerticalBinningMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int verticalBinningMin = await Task.Run(() => controller.GetBinningMin(ECameraDiagonals.Y));
            Model.VerticalBinningMin = verticalBinningMin;
            PropagateModelChange(Model);
            return verticalBinningMin;
        }

        public async Task<int> GetVerticalBinningMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int verticalBinningMax = await Task.Run(() => controller.GetBinningMax(ECameraDiagonals.Y));
            Model.VerticalBinningMax = verticalBinningMax;
            PropagateModelChange(Model);
            return verticalBinningMax;
        }

        public void ChangeVerticalBinningInState(int verticalBinningValue)
        {
            Model.VerticalBinning = verticalBinningValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Vertical counterpart of ChangeHorizontalBinningInDeviceAsync; it writes
        /// ECameraDiagonals.Y.
        /// </summary>
        public async Task ChangeVerticalBinningInDeviceAsync(int verticalBinningValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetBinning(ECameraDiagonals.Y, verticalBinningValue), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        public void SetSelectedVerticalBinningOptionInState(string selectedVerticalBinningOption)
        {
            Model.SelectedVerticalBinningOption = selectedVerticalBinningOption;
            PropagateModelChange(Model);
        }

        public async Task SetSelectedVerticalBinningOptionInDevice(string selectedVerticalBinningOption, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetBinningMode(ECameraDiagonals.Y, ConvertStringToBinningOption(selectedVerticalBinningOption)), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        public void ChangeVerticalSubSamplingInState(int value)
        {
            Model.VerticalSubSampling = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Subsampling writes also stop grabbing and restart it afterwards only if it had been
        /// running.
        /// </summary>
        public async Task ChangeVerticalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid)
        {
            if(!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetSubSampling(ECameraDiagonals.Y, value), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        public void ChangeHorizontalSubSamplingInState(int value)
        {
            Model.HorizontalSubSampling = value;
            PropagateModelChange(Model);
        }

        public async Task ChangeHorizontalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetSubSampling(ECameraDiagonals.X, value), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        /// <summary>
        /// Refreshes the flag that gates subsampling in SetToDevice and GetValuesFromDevice.
        /// </summary>
        public async Task<bool> IsSubSamplingAllowed()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            bool isSubSamplingAllowed = await Task.Run(() => controller.GetSubSamplingAllowed());
            Model.IsSubSamplingAllowed = isSubSamplingAllowed;
            PropagateModelChange(Model);
            return isSubSamplingAllowed;
        }

        /// <summary>
        /// The int cast is applied inside the worker lambda, so the controller's value is converted
        /// before the model stores it.
        /// </summary>
        public async Task<int> GetHorizontalSubSamplingMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int horizontalSubSamplingMin = await Task.Run(() => (int)controller.GetSubSamplingMin(ECameraDiagonals.X));
            Model.HorizontalSubSamplingMin = horizontalSubSamplingMin;
            PropagateModelChange(Model);
            return horizontalSubSamplingMin;
        }

        public async Task<int> GetHorizontalSubSamplingMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int horizontalSubSamplingMax = await Task.Run(() => (int)controller.GetSubSamplingMax(ECameraDiagonals.X));
            Model.HorizontalSubSamplingMax = horizontalSubSamplingMax;
            PropagateModelChange(Model);
            return horizontalSubSamplingMax;
        }

        public async Task<int> GetVerticalSubSamplingMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int verticalSubSamplingMin = await Task.Run(() => (int)controller.GetSubSamplingMin(ECameraDiagonals.Y));
            Model.VerticalSubSamplingMin = verticalSubSamplingMin;
            PropagateModelChange(Model);
            return verticalSubSamplingMin;
        }

        public async Task<int> GetVerticalSubSamplingMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int verticalSubSamplingMax = await Task.Run(() => (int)controller.GetSubSamplingMax(ECameraDiagonals.Y));
            Model.VerticalSubSamplingMax = verticalSubSamplingMax;
            PropagateModelChange(Model);
            return verticalSubSamplingMax;
        }

        /// <summary>
        /// Mirroring is written without stopping grabbing, unlike binning, subsampling and size.
        /// </summary>
        public async Task SetIsMirrorAroundXInDeviceAsync(bool value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() => controller.SetMirrorAroundAxis(ECameraAxis.X, value));
        }

        public void SetIsMirrorAroundXInState(bool value)
        {
            Model.IsMirrorAroundX = value;
            PropagateModelChange(Model);
        }

        public async Task SetIsMirrorAroundYInDeviceAsync(bool value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() => controller.SetMirrorAroundAxis(ECameraAxis.Y, value));
        }

        public void SetIsMirrorAroundYInState(bool value)
        {
            Model.IsMirrorAroundY = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// The minimum is stored as WidthMin, while GetWidthMax stores the maximum as
        /// MaxWidthOfAoI.
        /// </summary>
        public async Task<int> GetWidthAoIMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int widthOfAoIMin = await Task.Run(() => controller.GetWidthMin());
            Model.WidthMin = widthOfAoIMin;
            PropagateModelChange(Model);
            return widthOfAoIMin;
        }

        public async Task<int> GetWidthMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int maxWidthOfAoI = await Task.Run(() => controller.GetWidthMax());
            Model.MaxWidthOfAoI = maxWidthOfAoI;
            PropagateModelChange(Model);
            return maxWidthOfAoI;
        }

        public void ChangeWidthInState(int widthValue)
        {
            Model.Width = widthValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Only the width comes from the argument. Height and both offsets come from the model, so
        /// they must already hold the values to keep. Example: widthValue 640 with Model.Height 480
        /// and both offsets 0 sends (640, 480, 0, 0). Grabbing is stopped and restarted around the
        /// write.
        /// </summary>
        public async Task ChangeWidthInDeviceAsync(int widthValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetPixelSizeAndOffset(widthValue, Model.Height, Model.OffsetX, Model.OffsetY), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        public void ChangeOffsetXInState(int offsetXValue)
        {
            Model.OffsetX = offsetXValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Sends the model's width, height and Y offset together with the new X offset.
        /// </summary>
        public async Task ChangeOffsetXInDeviceAsync(int offsetXValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetPixelSizeAndOffset(Model.Width, Model.Height, offsetXValue, Model.OffsetY), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        /// <summary>
        /// Reads the lowest X offset on a pool thread and stores it as OffsetXMin before
        /// propagating.
        /// </summary>
        public async Task<int> GetOffsetXMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int offsetXMin = await Task.Run(() => controller.GetOffsetXMin());
            Model.OffsetXMin = offsetXMin;
            PropagateModelChange(Model);
            return offsetXMin;
        }

        public async Task<int> GetHeightMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int heightMin = await Task.Run(() => controller.GetHeightMin());
            Model.HeightMin = heightMin;
            PropagateModelChange(Model);
            return heightMin;
        }

        /// <summary>
        /// The maximum is stored as MaxHeightOfAoI, named like MaxWidthOfAoI.
        /// </summary>
        public async Task<int> GetHeightMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int heightMax = await Task.Run(() => controller.GetHeightMax());
            Model.MaxHeightOfAoI = heightMax;
            PropagateModelChange(Model);
            return heightMax;
        }

        public void ChangeHeightInState(int heightValue)
        {
            Model.Height = heightValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Height is the only value taken from the argument; width and both offsets come from the
        /// model.
        /// </summary>
        public async Task ChangeHeightInDeviceAsync(int heightValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }
            try
            {
                await Task.Factory.StartNew(() => controller.SetPixelSizeAndOffset(Model.Width, heightValue, Model.OffsetX, Model.OffsetY), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        public void ChangeOffsetYInState(int offsetYValue)
        {
            Model.OffsetY = offsetYValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Y offset counterpart: the other three values come from the model, and grabbing is paused
        /// around the write.
        /// </summary>
        public async Task ChangeOffsetYInDeviceAsync(int offsetYValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
            {
                controller.Stop();
            }

            try
            {
                await Task.Factory.StartNew(() => controller.SetPixelSizeAndOffset(Model.Width, Model.Height, Model.OffsetX, offsetYValue), TaskCreationOptions.AttachedToParent);
            }
            finally
            {
                if (isGrabbing)
                {
                    controller.ContinuousShot();
                }
            }
        }

        /// <summary>
        /// Reads the lowest Y offset on a pool thread and stores it as OffsetYMin before
        /// propagating.
        /// </summary>
        public async Task<int> GetOffsetYMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            int offsetYMin = await Task.Run(() => controller.GetOffsetYMin());
            Model.OffsetYMin = offsetYMin;
            PropagateModelChange(Model);
            return offsetYMin;
        }
    }
}
