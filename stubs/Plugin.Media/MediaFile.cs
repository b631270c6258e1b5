// Stand-in for Plugin.Media.Abstractions: the file a capture gives and the capture options.
using System.IO;

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        readonly string path;

        public MediaFile(string path) => this.path = path;

        // A new stream from the start of the file on every call.
        public Stream GetStream() => File.OpenRead(path);
    }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
    }

    public class StoreVideoOptions : StoreCameraMediaOptions
    {
        public VideoQuality Quality { get; set; }
    }

    public enum VideoQuality
    {
        Low,
        Medium
    }
}
