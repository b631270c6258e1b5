// Stand-in for Plugin.Media's CrossMedia: the phone's camera. It is there when the environment
// variable WATERAPP_CAMERA names an existing file; every photo or video it takes is that file.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Camera Current { get; } = new Camera();
    }

    public class Camera
    {
        static string FilePath => Environment.GetEnvironmentVariable("WATERAPP_CAMERA");

        public bool IsCameraAvailable => File.Exists(FilePath);

        public bool IsTakePhotoSupported => IsCameraAvailable;

        public bool IsTakeVideoSupported => IsCameraAvailable;

        // Options are not applied: the file is returned as it is. No camera: null, as a cancelled shot.
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string path = FilePath;
            return Task.FromResult(File.Exists(path) ? new MediaFile(path, () => File.OpenRead(path)) : null);
        }

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options) => TakePhotoAsync(options);
    }
}
