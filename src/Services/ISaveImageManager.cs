/*
 * Declares one synchronous method that saves a WPF BitmapSource under a file name.
 */
using System.Windows.Media.Imaging;

namespace GenICamDriverModule.Services
{
    public interface ISaveImageManager
    {
        void SaveImage(BitmapSource image, string fileName);
    }
}
