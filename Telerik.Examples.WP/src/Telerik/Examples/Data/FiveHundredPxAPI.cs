using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Telerik.Examples.Data
{
    /// <summary>
    /// Client of the 500px photo service. Each request asks for one page of a feature (such as
    /// "popular" or "fresh"); the page is handed to the callback on the calling thread, and a
    /// request that fails raises RequestFailed instead.
    /// </summary>
    public static class FiveHundredPxAPI
    {
        /// <summary>The address of the service's photo list.</summary>
        public static string PhotosAddress = "https://api.500px.com/v1/photos";

        public static event EventHandler RequestFailed;

        public static void BeginGetPhotosByCategory(string category, int page, PhotoContextDeliveredCallback callback)
        {
            var client = new WebClient();
            client.Encoding = Encoding.UTF8;
            client.DownloadStringCompleted += (sender, e) =>
            {
                client.Dispose();
                PhotoQueryContext context = null;
                if (e.Error == null)
                {
                    try
                    {
                        var serializer = new DataContractJsonSerializer(typeof(PhotoQueryContext));
                        context = (PhotoQueryContext)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(e.Result)));
                    }
                    catch (Exception)
                    {
                    }
                }

                if (context == null || context.Photos == null)
                {
                    RequestFailed?.Invoke(null, EventArgs.Empty);
                    return;
                }

                callback(context);
            };
            client.DownloadStringAsync(new Uri(string.Format("{0}?feature={1}&page={2}", PhotosAddress, Uri.EscapeDataString(category), page)));
        }
    }
}
