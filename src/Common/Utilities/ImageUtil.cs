using System;
using System.Windows.Media.Imaging;

namespace WelnoVo.Common.Utilities
{
    /// <summary>
    ///     Provides function to support the creation and use of images.
    /// </summary>
    public class ImageUtil
    {
        private static Lazy<ImageUtil> myLazy = new Lazy<ImageUtil>(() => { return new ImageUtil(); });

        /// <summary>
        ///     Returns the singleton instance of the ImageUtil class.
        /// </summary>
        public static ImageUtil Instance => myLazy.Value;

        /// <summary>
        ///     Returns a bitmap image of the image file. If the image could not be made, returns null.
        /// </summary>
        /// <param name="theImageFilePath">File path of the image file to bitmap into a bitmap image.</param>
        public BitmapSource GetBitmapSource(string theImageFilePath)
        {
            try
            {
                return new BitmapImage(new Uri(theImageFilePath, UriKind.Relative));
            }
            catch (Exception e)
            {
                var message = "A system error occurred attempting to retrieve the following image file.";
                message += "\n\n'" + theImageFilePath + "'\n\n";
                message += "Examine the application error logs for details." +
                            "\n\nIf the problem persists, contact tech support.";
                App.LogError(e, message, true);
            }

            return null;
        }
    }
}
