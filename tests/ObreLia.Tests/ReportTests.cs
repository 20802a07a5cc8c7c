/*
 * Tests for the report screen and for mailing it, plus the head's image resize. The report is
 * reached through the side menu after a delivery, so it has counts to show. The service writes
 * each mail to its outbox folder, where the tests read it back.
 */
using ObreLia.Interfaces;
using SkiaSharp;
using Xunit;

namespace ObreLia.Tests
{
    /// <summary>The report and sending it by mail; the head's image resize.</summary>
    public class ReportTests : AppTest
    {
        string OpenReport()
        {
            // Registers the attendance of 1002, delivers "Libreta" to that attendee and then opens
            // Reportes. This gives the report its "Material POP | 1" and "Asistentes | 2" rows.
            LogIn();
            Keys("1002");
            Do("s", "", "menu");
            Tap("Entrega de muestras");
            Keys("1002");
            Do("s");
            Tap("Libreta", "Entregar");
            Do("s", "", "menu");
            return Tap("Reportes");
        }

        [Fact]
        public void ReportIsShownAndMailedOnce()
        {
            var report = OpenReport();
            Assert.Contains("Congreso de Cardiología", report);
            Assert.Contains("Material POP | 1", report);
            Assert.Contains("Asistentes | 2", report);

            Assert.Equal("** Confirmación: correo enviado correctamente a: ana@obrelia.example [Aceptar]", Tap("Enviar reporte por correo"));
            // After a successful send the button turns inactive, so the report is mailed once.
            Assert.Contains("Enviar reporte por correo (inactivo)", Do(""));
            var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(Folder, "outbox")).Single());
            Assert.Contains("To: ana@obrelia.example", mail);
            Assert.Contains("Material POP;1\nAsistentes;2", mail);
        }

        [Fact]
        public void ReportThatCannotBeSentMayBeRetried()
        {
            // The outbox path is placed under an ordinary file, so the service cannot write the
            // mail and the send fails.
            File.WriteAllText(Path.Combine(Folder, "file"), "");
            StartService(ObreLiaService.Server.Create("--urls=http://localhost:5080", "--Outbox=" + Path.Combine(Folder, "file", "outbox")));
            OpenReport();
            Assert.Equal("** Error: Ocurrio un error intenta de nuevo [Aceptar]", Tap("Enviar reporte por correo"));
            // After the failure the button stays enabled, so the send can be tried again.
            Assert.DoesNotContain("(inactivo)", Do(""));
        }

        [Fact]
        public void ReportFailingToLoadAsksToTryAgain()
        {
            LogIn();
            Do("menu");
            // The menu is opened before the service fails, so Reportes is listed and its load gets
            // the 404.
            FailService();
            Assert.Equal("** Error: Ocurrio un error intenta de nuevo [Aceptar]", Tap("Reportes"));
            Assert.DoesNotContain("Por favor espere", Do(""));
        }

        [Fact]
        public void ResizeKeepsASideGivenAsZeroAndGivesJpeg()
        {
            using var bitmap = new SKBitmap(64, 40);
            IResize resize = new ObreLia.Droid.ResizeImage();
            // A height of 0 keeps the original 40 rows rather than scaling to 20 with the width,
            // so the result is 32×40, encoded as JPEG.
            var resized = resize.ResizeImage(bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray(), 32, 0);
            using var codec = SKCodec.Create(new MemoryStream(resized));
            Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
            Assert.Equal(new SKSizeI(32, 40), codec.Info.Size);
        }
    }
}
