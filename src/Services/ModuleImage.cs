using GeneralModuleUi.Device;
using JalvinixProductModuleApi.Dtos;
using System.Drawing;

namespace GenICamDriverModule.Services
{
    /// <summary>
    /// Class that implements <see cref="AbstractModuldeImage" /> and is used to get the image of the camera module.
    /// </summary>
    public class ModuleImage : AbstractModuldeImage
    {
        /// <summary>
        /// Get bitmap image for module in the form it is supposed to be shown on the scheme.
        /// </summary>
        protected override Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType, ProductType productType)
        {
            // Every electronic, electronic type and product type gets the same camera icon; the
            // arguments are not used.
            return Properties.Resources.CameraIcon;
        }
    }
}
