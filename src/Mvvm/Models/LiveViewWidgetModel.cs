/*
 * Holds the live view widget state: the current frame as a WPF BitmapSource, and enable flags for
 * the play, stop and pause buttons.
 */
using System.Windows.Media.Imaging;
using GeneralModuleUi.Mvvm.Module.Model;

namespace GenICamDriverModule.Mvvm.Models
{
    public class LiveViewWidgetModel : AbstractWidgetModel
    {
        public BitmapSource LiveViewImage { get; set; }
        public bool PlayEnabled { get; set; }
        public bool StopEnabled { get; set; }
        public bool PauseEnabled { get; set; }


        /// <summary>
        /// A null image is allowed; it is the state before any frame arrives and after a stop.
        /// </summary>
        public LiveViewWidgetModel(ActionButtonContextMenuItem[] actionList, BitmapSource liveViewImage, bool playEnabled, bool stopEnabled, bool pauseEnabled) : base(actionList)
        {
            LiveViewImage = liveViewImage;
            PlayEnabled = playEnabled;
            StopEnabled = stopEnabled;
            PauseEnabled = pauseEnabled;
        }
    }
}
