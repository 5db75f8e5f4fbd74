/*
 * Drives the live view widget. On each action it looks up the device controller for the widget's
 * electronics id and starts or stops acquisition. It converts grabbed frames into the model's
 * image and pushes every model change to the view. Play is enabled only after a stop or a pause.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Threading;
using GenICamDriverModule.Holders;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.Views;
using GenICamDriverModule.Services;
using GenICamModuleSdk.Device;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Unity;

using JalvinixProductModuleApi.Dtos;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    public class LiveViewWidgetViewExecutor : AbstractWidgetViewExecutor<LiveViewWidgetModel>, ILiveViewWidgetViewExecutor
    {
        private FullScreenLiveView _fullScreen;
        
        public override void PostConstructor()
        {
            // Starts with no image, play disabled and stop and pause enabled, matching the
            // continuous acquisition that WidgetOpen starts.
            Model = new LiveViewWidgetModel(new ActionButtonContextMenuItem[] { }, null, false, true, true);
        }

        [Dependency]
        public IGenICamDeviceControllerHolder ControllerHolder { private get; set; }
        
        [Dependency]
        public ISaveImageManager SaveImageManager { private get; set; }
        
        public void WidgetOpen()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            controller.AddOnImageGrabEvent(OnImageGrab);
            controller.ContinuousShot();
        }
        
        /// <summary>
        /// Unlike WidgetOpen, this does not subscribe OnImageGrab again; it only restarts
        /// acquisition and resets the buttons.
        /// </summary>
        public void WidgetReopen()
        {
            ControllerHolder.GetController(WidgetId.ElectronicId).ContinuousShot();
            SetButtonsEnabled(play: false, stop: true, pause: true);
        }

        public void PlayImage()
        {
            ControllerHolder.GetController(WidgetId.ElectronicId).ContinuousShot();
            SetButtonsEnabled(play: false, stop: true, pause: true);
        }

        public void StopImage()
        {
            ControllerHolder.GetController(WidgetId.ElectronicId).Stop();
            // Clearing the image is what makes SaveImage warn after a stop; PauseImage leaves the
            // last frame in place, so it can still be saved.
            Model.LiveViewImage = null;
            SetButtonsEnabled(play: true, stop: false, pause: false);
        }

        private void SetButtonsEnabled(bool play, bool stop, bool pause)
        {
            Model.PlayEnabled = play;
            Model.StopEnabled = stop;
            Model.PauseEnabled = pause;
            PropagateModelChange(Model);
        }

        public void PauseImage()
        {
            ControllerHolder.GetController(WidgetId.ElectronicId).Stop();
            SetButtonsEnabled(play: true, stop: true, pause: false);
        }

        public void FullScreenOpen()
        {
            // ShowDialog blocks until the window closes, and in the meantime OnImageGrab feeds new
            // frames through the stored _fullScreen reference.
            _fullScreen = new FullScreenLiveView();
            _fullScreen.FullScreenImage.Source = Model.LiveViewImage;
            _fullScreen.ShowDialog();
        }

        public void SaveImage()
        {
            if (Model.LiveViewImage == null)
            {
                ShowNotification("There is no Image. Press play button first.", ENotificationType.Warning, 5000);
                return;
            }
            var electronicSerialNumber = ControllerHolder.GetController(WidgetId.ElectronicId).GetElectronicSerialNumber();
            SaveImageManager.SaveImage(Model.LiveViewImage, electronicSerialNumber);
        }

        private void OnImageGrab(Bitmap bitmap)
        {
            Model.LiveViewImage = JalvinixProductModuleApi.JalvinixProductModuleApiConstants.ConvertBitmapToBitmapSource(bitmap);
            // Freezing makes the BitmapSource read-only, so WPF can use it on the UI thread even
            // when the grab callback runs on another thread.
            Model.LiveViewImage.Freeze();
            _fullScreen?.UpdateLiveImageSource(Model.LiveViewImage);
            PropagateModelChange(Model);
        }

        public void WidgetClose()
        {            
            // The null-conditional skips Stop when the holder has no controller for this id.
            ControllerHolder.GetController(WidgetId.ElectronicId)?.Stop();
        }
    }
}
