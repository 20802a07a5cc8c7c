// Stand-in for Xamarin.Controls.SignaturePad.Forms (not served): the strokes are given as lists
// of points (the text screen types them), and the image is drawn with SkiaSharp.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat { Png, Jpeg }

    public class SignaturePadView : View
    {
        public Color StrokeColor { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 2;

        public string CaptionText { get; set; }

        public IEnumerable<IEnumerable<Point>> Strokes { get; set; } = new List<IEnumerable<Point>>();

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format)
        {
            var points = Strokes.SelectMany(s => s).ToList();
            if (points.Count == 0) return Task.FromResult<Stream>(null);
            float margin = StrokeWidth + 5;
            float left = (float)points.Min(p => p.X) - margin, top = (float)points.Min(p => p.Y) - margin;
            int width = (int)(points.Max(p => p.X) - left + margin) + 1, height = (int)(points.Max(p => p.Y) - top + margin) + 1;
            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            using (var paint = new SKPaint { Color = StrokeColor.ToSKColor(), StrokeWidth = StrokeWidth, IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeCap = SKStrokeCap.Round })
            {
                surface.Canvas.Clear(SKColors.White);
                foreach (var stroke in Strokes.Select(s => s.ToList()).Where(s => s.Count > 0))
                {
                    using (var path = new SKPath())
                    {
                        path.MoveTo((float)stroke[0].X - left, (float)stroke[0].Y - top);
                        foreach (var p in stroke) path.LineTo((float)p.X - left, (float)p.Y - top);
                        surface.Canvas.DrawPath(path, paint);
                    }
                }
                var data = surface.Snapshot().Encode(format == SignatureImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 90);
                return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
            }
        }
    }

    static class ColorExtensions
    {
        public static SKColor ToSKColor(this Color c) =>
            new SKColor((byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255), (byte)(c.A * 255));
    }
}
