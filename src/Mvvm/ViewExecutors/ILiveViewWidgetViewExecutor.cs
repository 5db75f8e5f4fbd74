/*
 * Declares parameterless void commands for a live-view widget bound to a LiveViewWidgetModel:
 * open, close, reopen, play, stop, pause, full screen and save image.
 */
using GenICamDriverModule.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    public interface ILiveViewWidgetViewExecutor : IWidgetViewExecutor<LiveViewWidgetModel>
    {
        void WidgetOpen();
        void WidgetClose();
        void WidgetReopen();

        void PlayImage();
        void StopImage();
        void PauseImage();

        void FullScreenOpen();

        void SaveImage();
    }
}
