/*
 * Pairs CameraPropertiesDeviceSystem with its widget view model and view through the generic UI
 * base class, and reports a localized label from the module's resources.
 */
using GeneralModuleUi.Device;
using JalvinixProductModuleApi.Dtos;
using GenICamDriverModule.Mvvm.ViewModels;
using GenICamDriverModule.Mvvm.Views;
using GenICamModuleSdk.Device.Systems;

using Localization = GenICamDriverModule.Resources.Localization;

namespace GenICamDriverModule.Device.Systems
{
    public class CameraPropertiesUiDeviceSystem : AbstractUiModuleDeviceSystem<CameraPropertiesDeviceSystem, CameraPropertiesWidgetViewModel, CameraPropertiesWidgetView>
    {
        public override string Label { get { return Localization.CameraProperties_SystemName; } }
    }
}
