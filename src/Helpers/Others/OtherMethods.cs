using System.IO;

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

    }
}
