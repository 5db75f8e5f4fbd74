/*
 * Backs a live-view widget, with buttons that forward play, pause, stop, full-screen and save
 * requests to the view executor. The executor reports its state back through OnViewExecutorChange,
 * which copies the current image and button-enabled flags into bindable properties. The widget
 * lifecycle hooks tell the executor about open, close and reopen, and raise WidgetOpened after
 * open and reopen.
 */
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Unity;

namespace GenICamDriverModule.Mvvm.ViewModels {
	public class LiveViewWidgetViewModel : AbstractWidgetViewModel<ILiveViewWidgetViewExecutor, LiveViewWidgetModel, LiveViewWidgetViewModel> {
		/// <summary>
		/// Raised after the executor has been told about the first registration and each reopen,
		/// but not on close.
		/// </summary>
		public event Action WidgetOpened;
		BitmapSource _liveViewImage;
		bool _playEnabled;
		bool _stopEnabled;
		bool _pauseEnabled;

		public ICommand PlayCommand { get; set; }
		public ICommand PauseCommand { get; set; }
		public ICommand StopCommand { get; set; }
		public ICommand FullScreenCommand { get; set; }
		public ICommand SaveCommand { get; set; }

		public LiveViewWidgetViewModel() {
			// These commands have no can-execute check, so the enabled flags below are the only
			// state a view can bind to disable these buttons.
			PlayCommand = new DelegateCommand(() => ViewExecutorModule.PlayImage());
			PauseCommand = new DelegateCommand(() => ViewExecutorModule.PauseImage());
			StopCommand = new DelegateCommand(() => ViewExecutorModule.StopImage());
			FullScreenCommand = new DelegateCommand(() => ViewExecutorModule.FullScreenOpen());
			SaveCommand = new DelegateCommand(() => ViewExecutorModule.SaveImage());
		}

		public bool PlayEnabled {
			get => _playEnabled;
			set => SetProperty(ref _playEnabled, value);
		}

		public bool StopEnabled {
			get => _stopEnabled;
			set => SetProperty(ref _stopEnabled, value);
		}

		public bool PauseEnabled {
			get => _pauseEnabled;
			set => SetProperty(ref _pauseEnabled, value);
		}

		public BitmapSource LiveViewImage {
			get => _liveViewImage;
			set => SetProperty(ref _liveViewImage, value);
		}

		public override void PostRegistration() {
			ViewExecutorModule.WidgetOpen();
			WidgetOpened?.Invoke();
		}

		public override void PostCloseWidget() {
			ViewExecutorModule.WidgetClose();
		}

		public override void PostReopenWidget() {
			ViewExecutorModule.WidgetReopen();
			WidgetOpened?.Invoke();
		}

		/// <summary>
		/// A null model leaves every property as it was. The image is compared by reference, so any
		/// new bitmap instance replaces the old one.
		/// </summary>
		public override void OnViewExecutorChange(LiveViewWidgetModel model) {
			if(model == null)
				return;
			if(LiveViewImage != model.LiveViewImage)
				LiveViewImage = model.LiveViewImage;
			if(PlayEnabled != model.PlayEnabled)
				PlayEnabled = model.PlayEnabled;
			if(StopEnabled != model.StopEnabled)
				StopEnabled = model.StopEnabled;
			if(PauseEnabled != model.PauseEnabled)
				PauseEnabled = model.PauseEnabled;
		}
	}
}
