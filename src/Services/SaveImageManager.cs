/*
 * Saves a bitmap to a file the user chooses. A null image is ignored. A timestamped default name
 * is offered in a save dialog through the Unity-injected FileHandlerManager, and nothing is
 * written if the dialog returns null. The extension of the chosen path picks the encoder.
 */
using System;
using System.IO;
using GeneralModuleUi.Services;
using Unity;
using System.Windows.Media.Imaging;

namespace GenICamDriverModule.Services
{
    public class SaveImageManager : ISaveImageManager
    {
        [Dependency]
        public IFileHandlerManager FileHandlerManager { private get; set; }

        public void SaveImage(BitmapSource image, string fileName)
        {
            if (image == null)
            {
                return;
            }
            var defaultFileName = PrepareFileName(fileName);
            var filePath = FileHandlerManager.GetFilePathWithSaveFileDialog(defaultFileName, ".png|.jpg",
                "PNG |*.png|JPG |*.jpg");
            if (filePath == null)
            {
                return;
            }
            SaveImageToFile(image, filePath);
        }

        /// <summary>
        /// Do a default name of the image file.
        /// </summary>
        private string PrepareFileName(string fileName)
        {
            var currentDate = DateTime.Now;
            // The result has the form name(ddMMyyyy_HH_mm_ss): day, month, hour, minute and second
            // are padded to two digits, and the year is not padded.
            return fileName + "(" + currentDate.Day.ToString("D2") + currentDate.Month.ToString("D2") +
                   currentDate.Year + "_" + currentDate.Hour.ToString("D2") + "_" +
                   currentDate.Minute.ToString("D2") + "_" + currentDate.Second.ToString("D2") + ")";
        }

        /// <summary>
        /// Save the image in the file.
        /// </summary>
        private void SaveImageToFile(BitmapSource image, string filePath)
        {
            // The extension keeps its dot. Only ".png", in any letter case, selects PNG; every
            // other extension, ".jpg" included, gets JPEG.
            var imageFormat = filePath.Substring(filePath.LastIndexOf('.'));
            // FileMode.Create replaces any existing file at the path.
            using (var saveFile = new FileStream(filePath, FileMode.Create))
            {
                BitmapEncoder encoder;

                if (imageFormat.Equals(".png", StringComparison.OrdinalIgnoreCase))
                {
                    encoder = new PngBitmapEncoder();
                }
                else
                {
                    encoder = new JpegBitmapEncoder();
                }

                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(saveFile);
            }
        }
    }
}
