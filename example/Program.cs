// The shortest host of the module: finds its registrar through MEF, registers it into a Unity container,
// resolves a controller for one camera, opens the Camera properties widget's view model through the framework,
// and prints the values the widget read from the camera and the size of the module image.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using GeneralModuleUi.Device;
using GeneralModuleUi.Mvvm.Module.Model;
using GenICamDriverModule.Mvvm.ViewModels;
using JalvinixProductModuleApi.Device;
using JalvinixProductModuleApi.Dtos;
using JalvinixProductUtils.Module;
using Unity;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            var container = new UnityContainer();
            var registrar = FindRegistrar("GenICamCamera");
            registrar.Register(container, true);

            var cameraId = new EntityId(Guid.NewGuid());
            var resolver = container.Resolve<IDeviceControllerResolver>(registrar.Id);
            resolver.Resolve(new ElectronicProperties { SerialNumber = "GC-0001" }, cameraId, EConnectionType.Usb);

            var widget = container.Resolve<CameraPropertiesWidgetViewModel>();
            widget.RegisterWidget(new WidgetId(cameraId));
            // The widget reads the camera in the background; the height is the last value it changes here.
            var stopwatch = Stopwatch.StartNew();
            while (widget.Height == "0" && stopwatch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(10);
            }

            Console.WriteLine($"Exposure time: {widget.ExposureTime} us ({widget.ExposureTimeMin}..{widget.ExposureTimeMax}), auto exposure: {widget.SelectedAutoExposureOption}");
            Console.WriteLine($"Frame rate: {widget.FrameRate} ({widget.FrameRateMin}..{widget.FrameRateMax}), enabled: {widget.IsFrameRateEnabled}");
            Console.WriteLine($"Gain: {widget.Gain} ({widget.GainMin}..{widget.GainMax}), auto gain: {widget.SelectedAutoGainOption}");
            Console.WriteLine($"Gamma: {widget.Gamma} ({widget.GammaMin}..{widget.GammaMax})");
            Console.WriteLine($"Binning: {widget.HorizontalBinning} x {widget.VerticalBinning}, subsampling: {widget.HorizontalSubSampling} x {widget.VerticalSubSampling}");
            Console.WriteLine($"Area of interest: {widget.Width} x {widget.Height} at ({widget.OffsetX}, {widget.OffsetY}), mirror x: {widget.IsMirrorAroundX}, mirror y: {widget.IsMirrorAroundY}");

            var image = container.Resolve<IModuleImage>().GetImage(cameraId, new ElectronicType(), new ProductType());
            Console.WriteLine($"Module image: {image.Width} x {image.Height}");
        }

        /// <summary>
        /// Finds the module's registrar among the MEF exports of its loadable types (MEF cannot read the members
        /// of those built on WPF under Mono, so the catalog holds the exported ones).
        /// </summary>
        public static IModuleRegistrar FindRegistrar(string id)
        {
            var assembly = typeof(CameraPropertiesWidgetViewModel).Assembly;
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(type => type != null).ToArray();
            }

            var exports = new CompositionContainer(new TypeCatalog(types.Where(type => type.IsDefined(typeof(ExportAttribute), false)))).GetExports<IModuleRegistrar, IDictionary<string, object>>();
            return exports.Single(export => (string)export.Metadata["Id"] == id).Value;
        }
    }
}
