/*
 * Pairs LiveViewDeviceSystem with the live view widget view model and view through the generic UI
 * base, and gives it a localized label.
 */
using GenICamDriverModule.Mvvm.ViewModels;
using GenICamDriverModule.Mvvm.Views;
using GenICamModuleSdk.Device.Systems;
using GeneralModuleUi.Device;
using JalvinixProductModuleApi.Dtos;
using Localization = GenICamDriverModule.Resources.Localization;

namespace GenICamDriverModule.Device.Systems
{
    public class LiveViewUiDeviceSystem : AbstractUiModuleDeviceSystem<LiveViewDeviceSystem, LiveViewWidgetViewModel, LiveViewWidgetView>
    {
        public override string Label { get { return Localization.LiveView_SystemName; } }
    }
}
