// Stand-in for GeneralModuleUi, the host's widget framework (not to be had): widget models, executors,
// view models, widget systems, holders and the framework's services that the module uses.
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Services;
using JalvinixProductModuleApi.Dtos;
using Microsoft.Win32;
using Prism.Commands;
using Unity;

namespace GeneralModuleUi.Mvvm.Module.Model
{
    public class ActionButtonContextMenuItem
    {
        public ActionButtonContextMenuItem(string header, int actionId)
        {
            Header = header;
            ActionId = actionId;
        }

        public string Header { get; }
        public int ActionId { get; }
    }

    public abstract class AbstractWidgetModel
    {
        protected AbstractWidgetModel(ActionButtonContextMenuItem[] actionList)
        {
            ActionList = actionList;
        }

        public ActionButtonContextMenuItem[] ActionList { get; }
    }

    public class WidgetId
    {
        public WidgetId(EntityId electronicId)
        {
            ElectronicId = electronicId;
        }

        public EntityId ElectronicId { get; }
    }
}

namespace GeneralModuleUi.Mvvm.Module.ViewExecutor
{
    public enum ENotificationType
    {
        Information,
        Warning,
        Error
    }

    public interface IWidgetViewExecutor<TModel>
    {
        WidgetId WidgetId { get; set; }
        TModel Model { get; }
        event Action<TModel> ModelChanged;
        void PostConstructor();
        void ExecuteMenuItem(int actionId);
    }

    public abstract class AbstractWidgetViewExecutor<TModel> : IWidgetViewExecutor<TModel>
    {
        public WidgetId WidgetId { get; set; }
        public TModel Model { get; protected set; }
        public event Action<TModel> ModelChanged;

        public virtual void PostConstructor()
        {
        }

        public virtual void ExecuteMenuItem(int actionId)
        {
        }

        protected void PropagateModelChange(TModel model)
        {
            ModelChanged?.Invoke(model);
        }

        /// <summary>
        /// Shows the message in a small window that closes itself after the given time.
        /// </summary>
        protected void ShowNotification(string message, ENotificationType notificationType, int milliseconds)
        {
            var window = new Window
            {
                Title = notificationType.ToString(),
                Content = new TextBlock { Text = message, Margin = new Thickness(12) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds), Tag = window };
            timer.Tick += CloseNotification;
            window.Show();
            timer.Start();
        }

        private static void CloseNotification(object sender, EventArgs e)
        {
            var timer = (DispatcherTimer)sender;
            timer.Stop();
            ((Window)timer.Tag).Close();
        }
    }
}

namespace GeneralModuleUi.Device
{
    public interface IUiDeviceSystem
    {
        string Label { get; }
        FrameworkElement CreateWidget(WidgetId widgetId);
    }

    public abstract class AbstractUiModuleDeviceSystem<TSystem, TViewModel, TView> : IUiDeviceSystem
        where TViewModel : IWidgetViewModel
        where TView : FrameworkElement, new()
    {
        [Dependency]
        public IUnityContainer Container { private get; set; }

        public abstract string Label { get; }

        public FrameworkElement CreateWidget(WidgetId widgetId)
        {
            var viewModel = Container.Resolve<TViewModel>();
            var view = new TView { DataContext = viewModel };
            viewModel.RegisterWidget(widgetId);
            view.ContextMenu = new ContextMenu
            {
                ItemsSource = viewModel.ActionList.Select(action => new MenuItem
                {
                    Header = action.Header,
                    Command = new DelegateCommand(() => viewModel.ExecuteMenuItem(action.ActionId))
                }).ToList()
            };
            return view;
        }
    }

    public interface IModuleImage
    {
        Bitmap GetImage(EntityId electronicId, ElectronicType electronicType, ProductType productType);
    }

    public abstract class AbstractModuldeImage : IModuleImage
    {
        public Bitmap GetImage(EntityId electronicId, ElectronicType electronicType, ProductType productType)
        {
            return GetBitmap(electronicId, electronicType, productType);
        }

        protected abstract Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType, ProductType productType);
    }
}

namespace GeneralModuleUi.Holders
{
    public interface IHolder<TKey, TValue>
    {
        void Register(TKey key, TValue value);
        TValue Get(TKey key);
        void Unregister(TKey key);
        void UnregisterAll();
    }

    public abstract class AbstractHolder<TKey, TValue> : IHolder<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, TValue> _items = new ConcurrentDictionary<TKey, TValue>();

        public void Register(TKey key, TValue value)
        {
            _items[key] = value;
        }

        public TValue Get(TKey key)
        {
            return _items.TryGetValue(key, out var value) ? value : default(TValue);
        }

        public void Unregister(TKey key)
        {
            _items.TryRemove(key, out _);
        }

        public void UnregisterAll()
        {
            _items.Clear();
        }
    }
}

namespace GeneralModuleUi.Module
{
    public class GeneralUiRegistrar
    {
        public void Register(UnityContainer container, bool isDevelopment)
        {
            container.RegisterType<IFileHandlerManager, FileHandlerManager>();
        }
    }
}

namespace GeneralModuleUi.Redux
{
    public interface IWidgetReducer
    {
    }
}

namespace GeneralModuleUi.Mvvm.Platform
{
    public enum EActionID
    {
        GetValuesFromDevice
    }
}

namespace GeneralModuleUi.Services
{
    public interface IFileHandlerManager
    {
        string GetFilePathWithSaveFileDialog(string fileName, string defaultExtension, string filter);
    }

    public class FileHandlerManager : IFileHandlerManager
    {
        public string GetFilePathWithSaveFileDialog(string fileName, string defaultExtension, string filter)
        {
            var dialog = new SaveFileDialog { FileName = fileName, DefaultExt = defaultExtension, Filter = filter };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
