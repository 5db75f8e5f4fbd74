/*
 * Holder contract mapping EntityId keys to device controllers, with an added GetController lookup
 * by electronics id.
 */
using GenICamModuleSdk.Device;
using GeneralModuleUi.Holders;
using JalvinixProductModuleApi.Dtos;

namespace GenICamDriverModule.Holders
{
    public interface IGenICamDeviceControllerHolder: IHolder<EntityId, IGenICamDeviceController>
    {
        IGenICamDeviceController GetController(EntityId electronicsId);
    }
}
