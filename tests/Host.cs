using System;
using System.Diagnostics;
using System.Threading;
using GeneralModuleUi.Mvvm.Module.Model;
using GenICamDriverModule.Mvvm.ViewModels;
using GenICamModuleSdk.Device;
using JalvinixProductModuleApi.Device;
using JalvinixProductModuleApi.Dtos;
using JalvinixProductUtils.Module;
using Unity;
using Xunit;

// The development flag is the host's one static setting: the tests load the module one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GenICamDriverModule.Tests
{
    /// <summary>
    /// Does the host's part, as the example host does: loads the module, connects cameras, opens widgets.
    /// </summary>
    internal static class Host
    {
        /// <summary>
        /// Each call makes a new container; the flag sets the SDK's static development setting, so
        /// the last load decides it.
        /// </summary>
        public static UnityContainer LoadModule(bool isDevelopment)
        {
            var container = new UnityContainer();
            Example.Program.FindRegistrar("GenICamCamera").Register(container, isDevelopment);
            return container;
        }

        public static IDeviceControllerResolver Resolver(UnityContainer container)
        {
            // The resolver is registered under the name the registrar is found by.
            return container.Resolve<IDeviceControllerResolver>("GenICamCamera");
        }

        public static IGenICamDeviceController ConnectCamera(UnityContainer container, EntityId cameraId)
        {
            // ModuleTests checks this serial number on the connected controller.
            var properties = new ElectronicProperties { SerialNumber = "GC-0001" };
            return (IGenICamDeviceController)Resolver(container).Resolve(properties, cameraId, EConnectionType.Usb);
        }

        /// <summary>
        /// Opens the Camera properties widget of a camera whose area of interest is 640 x 480 at (16, 8), and waits
        /// until it has read the camera (the offset y is the last value it shows).
        /// </summary>
        public static CameraPropertiesWidgetViewModel OpenCameraProperties(UnityContainer container, IGenICamDeviceController camera, EntityId cameraId)
        {
            camera.SetPixelSizeAndOffset(640, 480, 16, 8);
            var widget = container.Resolve<CameraPropertiesWidgetViewModel>();
            widget.RegisterWidget(new WidgetId(cameraId));
            // The widget reads the camera after RegisterWidget returns; waiting on the last value
            // it shows means all are in.
            WaitUntil(() => widget.OffsetY == "8");
            return widget;
        }

        /// <summary>
        /// Polls every 10 ms and fails the test once 10 s pass with the condition still false.
        /// </summary>
        public static void WaitUntil(Func<bool> condition)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(10), "The condition was not met in 10 s.");
                Thread.Sleep(10);
            }
        }
    }
}
