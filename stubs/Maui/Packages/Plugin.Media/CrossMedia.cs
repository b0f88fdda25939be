// Stand-in for Plugin.Media: the camera returns the photo the host or a test handed (DeviceHost.Photos, a file path), null when none.
using Microsoft.Maui;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public class MediaImplementation
    {
        /// <summary>
        /// Fixed at true in this stub, whereas the plugin reports what the device actually
        /// supports.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;
        public bool IsPickVideoSupported => true;

        // Like the plugin, the photo is stored in the app's Pictures/{Directory}/{Name}.
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (!DeviceHost.Photos.TryDequeue(out var source)) return Task.FromResult<MediaFile>(null);
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Pictures", options.Directory ?? "");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, options.Name ?? Path.GetFileName(source));
            // Copied as it is: PhotoSize, CompressionQuality and SaveToAlbum are ignored here,
            // though the plugin applies them.
            File.Copy(source, path, true);
            return Task.FromResult(new MediaFile(path));
        }
    }

    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new();
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public int CustomPhotoSize { get; set; } = 100;
        public int? MaxWidthHeight { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        public void Dispose() { }
    }
}
