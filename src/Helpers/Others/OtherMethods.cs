using System.IO;
using Newtonsoft.Json;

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
    }
}
