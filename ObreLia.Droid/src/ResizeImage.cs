using System.IO;
using ObreLia.Interfaces;
using SkiaSharp;
using Xamarin.Forms;

[assembly: Dependency(typeof(ObreLia.Droid.ResizeImage))]
namespace ObreLia.Droid
{
    /// <summary>
    /// Scales an image to width x height, where 0 keeps that side, and returns it as JPEG.
    /// </summary>
    public class ResizeImage : IResize
    {
        byte[] IResize.ResizeImage(byte[] imageData, float width, float height)
        {
            using (var original = SKBitmap.Decode(imageData))
            {
                var size = new SKImageInfo(width > 0 ? (int)width : original.Width, height > 0 ? (int)height : original.Height);
                using (var resized = original.Resize(size, SKFilterQuality.High))
                using (var image = SKImage.FromBitmap(resized))
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 90))
                {
                    return data.ToArray();
                }
            }
        }
    }
}
