using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace WaterApp.Helpers.Others
{
    public static class OtherMethods
    {
        /// <summary>
        /// Reads the whole stream (a picture the camera took) into a byte array and closes it.
        /// </summary>
        public static byte[] GetImageStreamAsBytes(Stream input)
        {
            using (input)
            using (var memory = new MemoryStream())
            {
                input.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Typed text made safe inside a JSON string of a request body built by hand (null gives "").
        /// </summary>
        public static string JsonEscape(string text)
        {
            var quoted = JsonConvert.ToString(text ?? "");
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// A photo picked from the album as the MediaFile a camera gives: its bytes are read now, and
        /// GetStream returns a new stream over them on each call, for the preview and the upload.
        /// </summary>
        public static async Task<MediaFile> GetPhotoAsMediaFile(FileResult photo)
        {
            var bytes = GetImageStreamAsBytes(await photo.OpenReadAsync());
            return new MediaFile(photo.FullPath, () => new MemoryStream(bytes));
        }
    }
}
