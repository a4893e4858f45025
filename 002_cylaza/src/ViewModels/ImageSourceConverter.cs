/*
 * Turns a bound value into an image by downloading the bytes at the address given by its string
 * form, with null returned for a null value or a failed download.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class ImageSourceConverter : IValueConverter
    {
 
        /// <summary>
        /// A single static client, shared by every instance of this converter.
        /// </summary>
        private static WebClient Client = new WebClient();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {


            if (value == null)
            {
                return null;
            }
            // Downloads synchronously on the binding call; an address that can't be reached
            // shows no image.
            byte[] byteArray;
            try
            {
                byteArray = Client.DownloadData(value.ToString());
            }
            catch (WebException)
            {
                return null;
            }


            // Each stream request wraps the already downloaded array in a new stream, so no second
            // download happens.
            return ImageSource.FromStream(() => new MemoryStream(byteArray));


        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported.
            throw new NotSupportedException();
        }
    }
}
