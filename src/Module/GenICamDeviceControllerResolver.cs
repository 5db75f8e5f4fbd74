/*
 * Creates, stores, looks up and removes device controllers for electronics ids, with the
 * controller holder as its only storage.
 */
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
        public IGenICamDeviceControllerHolder ControllerHolder { private get; set; }

        public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType)
        {
            // The override name must match the GenICamInterceptorController constructor parameter,
            // and with the per-resolve lifetime each call builds a new controller for the given
            // properties.
            var controller = Resolver.Resolve<IGenICamInterceptorController>(new ParameterOverride("electronicsType", electronicProperties));
            // Registering under this id makes this instance the one that Get and the widgets'
            // holder lookups return later.
            ControllerHolder.Register(id, (IGenICamDeviceController)controller);
            return controller;
        }

        public ISpecificDeviceController Get(EntityId electronicId)
        {
            return ControllerHolder.Get(electronicId);
        }

        public void UnregisterAll()
        {
            ControllerHolder.UnregisterAll();
        }

        public void Unregister(EntityId electronicId)
        {
            ControllerHolder.Unregister(electronicId);
        }
    }
}
