using System.ComponentModel.Composition;
using GenICamDriverModule.Device;
using GenICamDriverModule.Holders;
using GenICamModuleSdk.Device;
using JalvinixProductModuleApi.Device;
using JalvinixProductModuleApi.Dtos;
using JalvinixProductUtils.Module;
using Unity;
using Unity.Resolution;

using ElectronicProperties = JalvinixProductModuleApi.Dtos.ElectronicProperties;

namespace GenICamDriverModule.Module
{
    public class GenICamDeviceControllerResolver : IDeviceControllerResolver
    {
        [Dependency]
        public IContextResolver Resolver { private get; set; }
        [Dependency]
        public IGenICamDeviceControllerHolder ProductControllersHolder { private get; set; }

        public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType)
        {
            var controller = Resolver.Resolve<IGenICamInterceptorController>(new ParameterOverride("electronicsType", electronicProperties));
            ProductControllersHolder.Register(id, (IGenICamDeviceController)controller);
            return controller;
        }

        public ISpecificDeviceController Get(EntityId electronicId)
        {
            return ProductControllersHolder.Get(electronicId);
        }

        public void UnregisterAll()
        {
            ProductControllersHolder.UnregisterAll();
        }

        public void Unregister(EntityId electronicId)
        {
            ProductControllersHolder.Unregister(electronicId);
        }
    }
}
