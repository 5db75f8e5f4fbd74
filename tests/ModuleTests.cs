using System;
using GeneralModuleUi.Device;
using GenICamDriverModule.Holders;
using GenICamModuleSdk.Device;
using GenICamModuleSdk.Utils;
using JalvinixProductModuleApi.Dtos;
using Unity;
using Xunit;

namespace GenICamDriverModule.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void RegistrarFoundThroughMefPassesTheDevelopmentFlagToTheSdk()
        {
            // The flag is static and follows the last load; this holds only because tests do not
            // run in parallel.
            Host.LoadModule(true);
            Assert.True(GenICamSdkConstants.IsDevelopment);
            Host.LoadModule(false);
            Assert.False(GenICamSdkConstants.IsDevelopment);
        }

        [Fact]
        public void ResolverKeepsEachCameraControllerInTheHolderUntilUnregistered()
        {
            var container = Host.LoadModule(false);
            var resolver = Host.Resolver(container);
            var firstId = new EntityId(Guid.NewGuid());
            var secondId = new EntityId(Guid.NewGuid());

            var first = Host.ConnectCamera(container, firstId);
            var second = Host.ConnectCamera(container, secondId);

            Assert.IsAssignableFrom<IGenICamInterceptorController>(first);
            Assert.NotSame(first, second);
            // A new EntityId with the same Guid finds the controller, so lookup goes by id value.
            Assert.Same(first, resolver.Get(new EntityId(firstId.Id)));
            // The holder resolved from the container is the one the resolver fills.
            Assert.Same(first, container.Resolve<IGenICamDeviceControllerHolder>().GetController(firstId));
            Assert.Equal("GC-0001", first.GetElectronicSerialNumber());

            resolver.Unregister(firstId);
            Assert.Null(resolver.Get(firstId));
            Assert.Same(second, resolver.Get(secondId));

            // An unregistered id can be connected again; UnregisterAll then removes every
            // controller.
            Host.ConnectCamera(container, firstId);
            resolver.UnregisterAll();
            Assert.Null(resolver.Get(firstId));
            Assert.Null(resolver.Get(secondId));
        }

        [Fact]
        public void ModuleImageIsTheCameraIcon()
        {
            var container = Host.LoadModule(false);

            var image = container.Resolve<IModuleImage>().GetImage(new EntityId(Guid.NewGuid()), new ElectronicType(), new ProductType());

            Assert.Equal(32, image.Width);
            Assert.Equal(32, image.Height);
        }
    }
}
