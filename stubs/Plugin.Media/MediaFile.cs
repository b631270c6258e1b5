// Stand-in for Plugin.Media.Abstractions: the file a capture gives and the capture options.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter) => this.streamGetter = streamGetter;

        // A new stream on every call (the camera's opens its file from the start).
        public Stream GetStream() => streamGetter();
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
