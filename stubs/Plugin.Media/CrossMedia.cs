// Stand-in for Xam.Plugin.Media (not served). There is no camera here; the gallery is the
// folder named by MEDIA_GALLERY, and picking returns its newest .jpg/.jpeg/.png (null, as when
// the user cancels, when there is none).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) =>
            throw new NotSupportedException("No camera on this device.");

        public Task<MediaFile> PickPhotoAsync()
        {
            var folder = Environment.GetEnvironmentVariable("MEDIA_GALLERY");
            var newest = string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? null :
                new DirectoryInfo(folder).GetFiles()
                    .Where(f => new[] { ".jpg", ".jpeg", ".png" }.Contains(f.Extension.ToLowerInvariant()))
                    .OrderByDescending(f => f.LastWriteTimeUtc)
                    .FirstOrDefault();
            return Task.FromResult(newest == null ? null : new MediaFile(newest.FullName));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}
