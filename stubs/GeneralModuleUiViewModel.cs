// Stand-in for GeneralModuleUi's view models and their FloatDataModel (the host's widget framework, not to
// be had): widget registration, model changes delivered one at a time, and the real-time input rules.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Prism.Mvvm;

namespace GeneralModuleUi.Dto
{
    public class FloatDataModel
    {
        public FloatDataModel(float value)
        {
            Representation = value.ToString();
        }

        /// <summary>
        /// The text as it is typed or shown.
        /// </summary>
        public string Representation { get; internal set; }

        /// <summary>
        /// The number the text stands for; NaN when it is no number.
        /// </summary>
        public float Value
        {
            get { return float.TryParse(Representation, out var value) ? value : float.NaN; }
        }
    }
}

namespace GeneralModuleUi.Mvvm.Module.ViewModel
{
    public interface IWidgetViewModel
    {
        ActionButtonContextMenuItem[] ActionList { get; }
        void RegisterWidget(WidgetId widgetId);
        void ExecuteMenuItem(int actionId);
    }

    public abstract class AbstractWidgetViewModel<TExecutor, TModel, TViewModel> : BindableBase, IWidgetViewModel
        where TExecutor : IWidgetViewExecutor<TModel>
        where TModel : AbstractWidgetModel
    {
        private readonly object _modelChangeLock = new object();

        [Unity.Dependency]
        public TExecutor ViewExecutorModule { get; set; }

        public ActionButtonContextMenuItem[] ActionList
        {
            get { return ViewExecutorModule.Model.ActionList; }
        }

        public void RegisterWidget(WidgetId widgetId)
        {
            ViewExecutorModule.WidgetId = widgetId;
            ViewExecutorModule.PostConstructor();
            ViewExecutorModule.ModelChanged += DeliverModelChange;
            DeliverModelChange(ViewExecutorModule.Model);
            PostRegistration();
        }

        public void ExecuteMenuItem(int actionId)
        {
            ViewExecutorModule.ExecuteMenuItem(actionId);
        }

        public void CloseWidget()
        {
            PostCloseWidget();
        }

        public void ReopenWidget()
        {
            PostReopenWidget();
        }

        public virtual void PostRegistration()
        {
        }

        public virtual void PostCloseWidget()
        {
        }

        public virtual void PostReopenWidget()
        {
        }

        public abstract void OnViewExecutorChange(TModel model);

        /// <summary>
        /// Hands the model to the view model one change at a time, as the host's UI thread does.
        /// </summary>
        private void DeliverModelChange(TModel model)
        {
            lock (_modelChangeLock)
            {
                OnViewExecutorChange(model);
            }
        }
    }

    public class ValidationRules<TViewModel>
    {
        private readonly List<(string PropertyName, string Message, double Min, double Max, Func<TViewModel, double> Selector)> _rules =
            new List<(string, string, double, double, Func<TViewModel, double>)>();

        public void AddRange(string propertyName, string message, double min, double max, Func<TViewModel, double> selector)
        {
            lock (_rules)
            {
                _rules.Add((propertyName, message, min, max, selector));
            }
        }

        // False for NaN, the value of a text that is no number.
        private static bool IsWithin(double value, double min, double max)
        {
            return value >= min && value <= max;
        }

        /// <summary>
        /// The message of a rule of the property that the view model breaks; null when it keeps them all.
        /// </summary>
        public string BrokenRuleMessage(TViewModel viewModel, string propertyName)
        {
            lock (_rules)
            {
                return _rules.Where(rule => rule.PropertyName == propertyName)
                    .FirstOrDefault(rule => !IsWithin(rule.Selector(viewModel), rule.Min, rule.Max))
                    .Message;
            }
        }
    }

    public abstract class AbstractWidgetRealTimeSliderViewModel<TExecutor, TModel, TViewModel> : AbstractWidgetViewModel<TExecutor, TModel, TViewModel>, IDataErrorInfo
        where TExecutor : IWidgetViewExecutor<TModel>
        where TModel : AbstractWidgetModel
        where TViewModel : AbstractWidgetRealTimeSliderViewModel<TExecutor, TModel, TViewModel>
    {
        // A value is here while a write of it runs; its entry is the write that waits for it, if any.
        private readonly Dictionary<FloatDataModel, Func<Task>> _runningWrites = new Dictionary<FloatDataModel, Func<Task>>();

        protected ValidationRules<TViewModel> Rules { get; } = new ValidationRules<TViewModel>();

        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get { return Rules.BrokenRuleMessage((TViewModel)this, columnName); }
        }

        public bool IsValid(string propertyName)
        {
            return Rules.BrokenRuleMessage((TViewModel)this, propertyName) == null;
        }

        /// <summary>
        /// Sets the text of a value that X, XText and XState share, and raises all three.
        /// </summary>
        protected bool SetProperty(ref FloatDataModel storage, string value, [CallerMemberName] string propertyName = null)
        {
            if (storage.Representation == value)
            {
                return false;
            }

            storage.Representation = value;
            var name = propertyName.EndsWith("Text") ? propertyName.Substring(0, propertyName.Length - 4)
                : propertyName.EndsWith("State") ? propertyName.Substring(0, propertyName.Length - 5) : propertyName;
            RaisePropertyChanged(name);
            RaisePropertyChanged(name + "Text");
            RaisePropertyChanged(name + "State");
            return true;
        }

        /// <summary>
        /// Writes the value, one write at a time: a change that comes while one runs is written after it.
        /// </summary>
        protected void SetWhenAvailable(FloatDataModel value, Func<Task> write)
        {
            lock (_runningWrites)
            {
                if (_runningWrites.ContainsKey(value))
                {
                    _runningWrites[value] = write;
                    return;
                }

                _runningWrites[value] = null;
            }

            _ = WriteWhileWaiting(value, write);
        }

        protected void SetPropertyIfStable(FloatDataModel value, Action action)
        {
            if (!float.IsNaN(value.Value))
            {
                action();
            }
        }

        private async Task WriteWhileWaiting(FloatDataModel value, Func<Task> write)
        {
            while (write != null)
            {
                await write();
                lock (_runningWrites)
                {
                    write = _runningWrites[value];
                    if (write == null)
                    {
                        _runningWrites.Remove(value);
                    }
                    else
                    {
                        _runningWrites[value] = null;
                    }
                }
            }
        }
    }
}
