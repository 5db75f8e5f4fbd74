/*
 * Holds the state shown by the camera properties widget: exposure, frame rate, gain, gamma,
 * binning, subsampling, mirroring and area of interest, each with limits where the widget needs
 * them. The constructor fills only the real time input flag, the option lists and the selected
 * option strings. Every numeric value and range keeps its default of zero or false until it is set
 * later. Field types differ between groups: some limits are float, most values are double, binning
 * is int and the subsampling values are long.
 */
using System.Collections.Generic;
using GeneralModuleUi.Mvvm.Module.Model;

namespace GenICamDriverModule.Mvvm.Models
{
    public class CameraPropertiesWidgetModel : AbstractWidgetModel
    {
        #region General Properties
        public bool IsRealTimeInputEnabled { get; set; }
        #endregion

        #region Exposure Time
        public double ExposureTime { get; set; }
        public double ExposureTimeMin { get; set; }
        public double ExposureTimeMax { get; set; }
        #endregion

        #region Auto Exposure
        public List<string> AutoExposureOptions { get; set; }
        public string SelectedAutoExposureOption { get; set; }
        #endregion

        #region Frame Rate
        /// <summary>
        /// The frame rate limits are float while FrameRate is double, so a limit taken from a
        /// double device value loses precision when stored here.
        /// </summary>
        public float FrameRateMax { get; set; }
        public float FrameRateMin { get; set; }
        public double FrameRate { get; set; }
        public bool IsFrameRateEnabled { get; set; }
        #endregion

        #region Auto Gain
        public string SelectedAutoGainOption { get; set; }
        #endregion

        #region Gain
        public double Gain { get; set; }
        public float GainMin { get; set; }
        public float GainMax { get; set; }
        #endregion

        #region Gamma
        public float GammaMin { get; set; }
        public float GammaMax { get; set; }
        public double Gamma { get; set; }
        #endregion
        
        #region Binning
        /// <summary>
        /// Horizontal and vertical binning each have a numeric value with limits, plus a selected
        /// mode string taken from the shared BinningOptions list.
        /// </summary>
        public int HorizontalBinning { get; set; }
        public int HorizontalBinningMin { get; set; }
        public int HorizontalBinningMax { get; set; }
        public List<string> BinningOptions { get; set; }
        public string SelectedHorizontalBinningOption { get; set; }
        public bool IsBinningAllowed { get; set; }
        public string SelectedVerticalBinningOption { get; set; }
        public int VerticalBinningMin { get; set; }
        public int VerticalBinningMax { get; set; }
        public int VerticalBinning { get; set; }
        #endregion
        
        #region SubSampling
        public bool IsSubSamplingAllowed { get; set; }
        public int HorizontalSubSamplingMin { get; set; }
        public int HorizontalSubSamplingMax { get; set; }
        /// <summary>
        /// The subsampling limits are int but the values are long, matching the long that
        /// GetSubSampling returns.
        /// </summary>
        public long HorizontalSubSampling { get; set; }
        public int VerticalSubSamplingMin { get; set; }
        public int VerticalSubSamplingMax { get; set; }
        public long VerticalSubSampling { get; set; }
        #endregion
        
        #region Mirror
        public bool IsMirrorAroundX { get; set; }
        public bool IsMirrorAroundY { get; set; }
        #endregion
        
        #region AoI
        public int WidthMin { get; set; }
        /// <summary>
        /// Only width and height carry a maximum; the offsets keep just a minimum, as on the
        /// controller.
        /// </summary>
        public int MaxWidthOfAoI{ get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
        public int OffsetXMin { get; set; }
        public int HeightMin { get; set; }
        public int MaxHeightOfAoI { get; set; }
        public int OffsetYMin { get; set; }
        #endregion
        
        /// <summary>
        /// The option lists are stored by reference, not copied, so later changes to the caller's
        /// lists show up here.
        /// </summary>
        public CameraPropertiesWidgetModel(ActionButtonContextMenuItem[] actionList, bool isRealTimeInputEnabled, List<string> autoExposureOptions, string selectedAutoExposureOption, string selectedAutoGainOption, List<string> binningOptions, string selectedHorizontalBinningOption, string selectedVerticalBinningOption) : base(actionList)
        {
            IsRealTimeInputEnabled = isRealTimeInputEnabled;
            AutoExposureOptions = autoExposureOptions;
            SelectedAutoExposureOption = selectedAutoExposureOption;
            SelectedAutoGainOption = selectedAutoGainOption;
            BinningOptions = binningOptions;
            SelectedHorizontalBinningOption = selectedHorizontalBinningOption;
            SelectedVerticalBinningOption = selectedVerticalBinningOption;
        }
    }
}
