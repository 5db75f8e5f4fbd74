/*
 * Keeps device controllers keyed by EntityId in the generic holder base; GetController returns
 * whatever the base Get gives for that id.
 */
using GenICamModuleSdk.Device;
using GeneralModuleUi.Holders;
using JalvinixProductModuleApi.Dtos;

namespace GenICamDriverModule.Holders
{
    public class GenICamDeviceControllerHolder : AbstractHolder<EntityId, IGenICamDeviceController>, IGenICamDeviceControllerHolder
    {
        public IGenICamDeviceController GetController(EntityId electronicsId)
        {
            return Get(electronicsId);
        }
    }
}
