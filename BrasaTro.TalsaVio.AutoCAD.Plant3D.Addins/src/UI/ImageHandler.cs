using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.IO;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    /// <summary>
    /// Image Handling and Information
    /// </summary>
    static class ImageHandler
    {
        /// <summary>
        /// Image Loader
        /// </summary>
        /// <param name="_ImageToload">Bitamp image from externalImage proerty</param>
        /// <returns>BitmapImage used by Metro user interface</returns>
        internal static BitmapImage LoadImage(Bitmap _ImageToload)
        {
            MemoryStream memoryStream = null;
            BitmapImage bitmapImage = null;
            try
            {
                // The colour made transparent follows the current AutoCAD theme, so the image
                // blends into a light or a dark ribbon background.
                if (Ribbons.ixvoNiaAddinRibbon.AutoCADTheme == Theme.Light)
                {
                    // MakeTransparent changes the caller's bitmap in place, and only pixels of
                    // exactly this grey become transparent.
                    _ImageToload.MakeTransparent(Color.FromArgb(192, 192, 192));
                }
                else
                {
                    _ImageToload.MakeTransparent(Color.FromArgb(93, 93, 93));
                }
                memoryStream = new MemoryStream();
                // PNG keeps the alpha channel, so the transparency set above survives into the
                // BitmapImage.
                _ImageToload.Save(memoryStream, ImageFormat.Png);
                memoryStream.Position = 0;
                bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
            }
            catch
            {
                // Any failure gives an empty BitmapImage, so callers never receive null or an
                // exception.
                bitmapImage = new BitmapImage();
            }
            return bitmapImage;
        }
        /// <summary>
        /// Image Save base locating
        /// </summary>
        /// <param name="_ImageToSave">Bitamp image used in the save</param>
        /// <param name="sFileName">String value representing the file path and name</param>
        internal static void SaveImage(Bitmap _ImageToSave, string sFileName)
        {
            try
            {
                // The file is always written as BMP whatever extension sFileName has, and any
                // failure is swallowed silently.
                _ImageToSave.Save(sFileName, ImageFormat.Bmp);
            }
            catch (Exception) { }
        }
    }
}
