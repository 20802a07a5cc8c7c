/*
 * Tests for the attendee-registration flow on the home keypad. They cover attendance for known
 * ids, a new-attendee form for unknown ids, and the consent-and-signature page with an optional ID
 * photo. The event code given at login decides which steps apply: in these tests event 200 shows
 * no point of sale and no authorization page, while event 100 requires both. Draw sets whether a
 * photo is asked for. StartApp resets it to 0, so tests that need another value call Draw after
 * LogIn. Saved data is checked through the service with Get.
 */
using SkiaSharp;
using Xunit;

namespace ObreLia.Tests
{
    /// <summary>Attendance, a new attendee, consent and signature, the ID photo.</summary>
    public class RegistrationTests : AppTest
    {
        /// <summary>
        /// The text screen splits strokes on ';', points on spaces and coordinates on ','. This
        /// value gives two strokes, one with four points and one with two, reaching x 180 and y
        /// 110.
        /// </summary>
        const string Signature = "10,10 60,80 120,20 180,90;20,100 170,110";

        /// <summary>
        /// An unknown id raises the new-record prompt. Accepting it opens a form whose
        /// identification entry has no placeholder, so it is shown as "Texto: id". The form is then
        /// filled and sent with Siguiente, and its confirmation is accepted. Partial values such as
        /// "cardiolo" and "norte" go into lookup fields, so the stored values may differ from the
        /// text typed.
        /// </summary>
        string FillForm(string id, bool pointOfSale)
        {
            Keys(id);
            Assert.Equal($"** Confirmación nuevo registro: ¿La Idetificación {id} no existe, desea agregarla como nueva? [Si (s) / No]", Show);
            Assert.Contains($"Texto: {id}", Do("s"));
            Type("Tipo Documento", "PASAPORTE");
            Type("Nombres", "Pedro");
            Type("Apellidos", "Gómez");
            Type("Especialidad", "cardiolo");
            if (pointOfSale) Type("Punto de Venta", "norte");
            Type("Dirección Email", "pedro@correo.example");
            Type("Número de Celular", "3005556677");
            Tap("Siguiente");
            return Do("s");
        }

        [Fact]
        public void KeypadTypesDeletesAndStopsAtFifteenDigits()
        {
            // Event 200 allows fifteen digits. "123B" deletes the 3 and leaves "12"; thirteen more
            // digits make fifteen, and the next key raises the limit alert.
            LogIn(eventCode: "200");
            Assert.Contains("\n12\n", Keys("123B", search: false));
            Keys("3456789012345", search: false);
            Assert.Equal("** Alerta: No se permiten ingresar mas de 15 números [Aceptar]", Keys("6", search: false));
            Assert.Contains("\n123456789012345\n", Do(""));
        }

        [Fact]
        public void AttendanceIsRegisteredOnce()
        {
            LogIn();
            // 1001 is already registered for event 100, so it only gets an information alert. 1002
            // is not, so it is asked for and then marked as printed.
            Assert.Equal("** Confirmación: El asistente: MARTA ROJAS ya fue registrado previamente [Aceptar]", Keys("1001"));
            Do("");
            Assert.StartsWith("** Confirmación: ¿Desea registrar la asistencia de:", Keys("1002"));
            Assert.Equal("** Confirmación: Asistente actualizado con éxito [Aceptar]", Do("s"));
            Assert.True((bool)Get("GetPersonByIdentification?Identification=1002&EventId=100")["PrintedStatus"]);
            Do("");
            Assert.StartsWith("** Confirmación: El asistente: JORGE DÍAZ ya fue registrado", Keys("1002"));
        }

        [Fact]
        public void EmptySearchAsksForAnId()
        {
            LogIn();
            Assert.Equal("** Error: Debes ingresar una cedula valida [Aceptar]", Keys(""));
        }

        [Fact]
        public void NewAttendeeWithoutHabeasDataIsRegisteredAtOnce()
        {
            LogIn(eventCode: "200");
            Keys("77");
            // Event 200 has no point of sale field, and Siguiente on the empty form is refused
            // until every field is filled.
            Assert.DoesNotContain("Punto de Venta", Do("s"));
            Assert.Equal("** Error: Debe llenar todos los campos [Aceptar]", Tap("Siguiente"));
            Do("");
            Do("back");
            Assert.Equal("** Confirmación: Asistente agregado correctamente [Aceptar]", FillForm("78", pointOfSale: false));
            Assert.Contains("(200) Simposio de Endocrinología", Do(""));
            var person = Get("GetPersonByIdentification?Identification=78&EventId=200");
            // The specialty typed as "cardiolo" is stored as "CARDIOLOGO", and the document type
            // as typed.
            Assert.Equal("CARDIOLOGO", (string)person["Company"]);
            Assert.Equal("PASAPORTE", (string)person["DocumentType"]);
        }

        [Fact]
        public void RepeatedIdIsRefusedAndTheFormStays()
        {
            LogIn(eventCode: "200");
            Keys("79");
            Do("s");
            // The form opened for 79 has its id changed to 2001, which already exists in event
            // 200. The service refuses the new record, the form stays open, and the stored person
            // keeps the name "Lucía".
            Type("Identificación", "2001");
            foreach (var (field, value) in new[] { ("Tipo Documento", "PASAPORTE"), ("Nombres", "Ana"), ("Apellidos", "Paz"), ("Especialidad", "pediatra"), ("Dirección Email", "a@b.example"), ("Número de Celular", "300") })
                Type(field, value);
            Tap("Siguiente");
            Assert.Equal("** Confirmación: Ocurrio un error [Aceptar]", Do("s"));
            Assert.Contains("REGISTRO NUEVO", Do(""));
            Assert.Equal("Lucía", (string)Get("GetPersonByIdentification?Identification=2001&EventId=200")["Names"]);
        }

        [Fact]
        public void SearchWithoutTheServiceSaysThereIsNoConnection()
        {
            LogIn();
            // With no service listening at all, the connection check itself fails. This gives a
            // different message from the 404 service used in the next test.
            StopService();
            Assert.Equal("** Error: No hay conexion a internet [Aceptar]", Keys("1002"));
        }

        [Fact]
        public void SearchFailingOnTheServerAsksToTryAgain()
        {
            LogIn();
            FailService();
            Assert.Equal("** Error: Ocurrio un error intenta de nuevo [Aceptar]", Keys("1002"));
            Assert.DoesNotContain("Por favor espere", Do(""));
        }

        [Fact]
        public void PointOfSaleIsRequiredWhenTheEventHasThem()
        {
            LogIn();
            // Draw is set after LogIn because StartApp resets it to 0; the value 2 asks for no
            // photo.
            Draw(2);
            Keys("55");
            Do("s");
            Type("Tipo Documento", "PASAPORTE");
            foreach (var (field, value) in new[] { ("Identificación", "55"), ("Nombres", "Ana"), ("Apellidos", "Paz"), ("Especialidad", "pediatra"), ("Dirección Email", "a@b.example"), ("Número de Celular", "300") })
                Type(field, value);
            Assert.Equal("** Error: Debe seleccionar un punto de venta valido en la lista [Aceptar]", Tap("Siguiente"));
            Do("");
            // Typing "central" in the point-of-sale field selects "Droguería Central", after which
            // Siguiente reaches the confirmation.
            Type("Punto de Venta", "central");
            Assert.Contains("Droguería Central", Show);
            Assert.StartsWith("** Confirmación: Esta seguro de agregar a:", Tap("Siguiente"));
        }

        [Fact]
        public void SignatureNeedsConsentAndASignatureThenRegisters()
        {
            LogIn();
            Draw(2);
            var page = FillForm("981", pointOfSale: true);
            // In event 100 the accepted form leads to the authorization page, which shows the name
            // in capitals and today's date.
            Assert.Contains("== Autorización ==", page);
            Assert.Contains("PEDRO GÓMEZ", page);
            Assert.Contains(DateTime.Now.ToString("dd/MM/yyyy"), page);

            Assert.Equal("** Error: Debe aceptar el tratamiento de sus datos personales para los fines descritos [Aceptar]", Tap("Toolbar save.png"));
            Do("");
            // Control finds the line with "Acepta" and takes the first numbered line at or below
            // it, so this toggles the consent switch.
            Tap("Acepta");
            Assert.Equal("** Error: Debe ingresar una firma valida [Aceptar]", Tap("Toolbar save.png"));
            Do("");
            // A one-point signature is refused just like no signature at all.
            Type("Firma", "5,5");
            Assert.Equal("** Error: Debe ingresar una firma valida [Aceptar]", Tap("Toolbar save.png"));
            Do("");
            Type("Firma", Signature);
            Assert.Equal("** Confirmación: Asistente agregado correctamente [Aceptar]", Tap("Toolbar save.png"));
            Assert.Contains("(100) Congreso de Cardiología", Do(""));

            var person = Get("GetPersonByIdentification?Identification=981&EventId=100");
            Assert.Equal("Farmacia del Norte", (string)person["Field3"]);
            // The signature is stored as a base64 image. Its size must cover the points, which
            // reach x 180 and y 110.
            using var signature = SKBitmap.Decode(Convert.FromBase64String((string)person["Signature"]));
            Assert.True(signature.Width > 170 && signature.Height > 100);
            // Draw 2 asks for no photo, so none is stored.
            Assert.Null((string)person["PhotoID"]);
        }

        [Fact]
        public void DrawnPhotoIsTakenFromTheGalleryAndResized()
        {
            // MEDIA_GALLERY points to this folder, so the 64×40 PNG is the picture that can be
            // chosen from the gallery.
            Directory.CreateDirectory(Path.Combine(Folder, "gallery"));
            using (var bitmap = new SKBitmap(64, 40))
            using (var file = File.Create(Path.Combine(Folder, "gallery", "cedula.png")))
                bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
            LogIn();
            Draw(5);
            FillForm("982", pointOfSale: true);
            Tap("Acepta");
            Type("Firma", Signature);
            Assert.StartsWith("** Confirmación: Para continuar con el registro se necesita una foto de la cedula de:", Tap("Toolbar save.png"));
            // Closing the photo prompt takes the gallery picture; the service must then hold it as
            // JPEG.
            Assert.Equal("** Confirmación: Asistente agregado correctamente [Aceptar]", Do(""));

            var photo = Convert.FromBase64String((string)Get("GetPersonByIdentification?Identification=982&EventId=100")["PhotoID"]);
            Assert.Equal(SKEncodedImageFormat.Jpeg, SKCodec.Create(new MemoryStream(photo)).EncodedFormat);
        }

        [Fact]
        public void WithoutAPhotoTheRegistrationMayBeCancelled()
        {
            LogIn(eventCode: "100");
            // Draw 1 asks for a photo, but no gallery folder is created here, so no picture is
            // found.
            Draw(1);
            FillForm("983", pointOfSale: true);
            Tap("Acepta");
            Type("Firma", Signature);
            Tap("Toolbar save.png");
            Assert.Equal("** Confirmación: Foto invalida, desea cancelar la inscripcion [Si (s) / No]", Do(""));
            // Answering "n" brings the cancel question back; only "s" cancels.
            Assert.Equal("** Confirmación: Foto invalida, desea cancelar la inscripcion [Si (s) / No]", Do("n"));
            Assert.Equal("** Confirmación: Registro cancelado [Aceptar]", Do("s"));
            Assert.Contains("(100) Congreso de Cardiología", Do(""));
            // Get turns an empty response body into JSON null, so no person exists for 983.
            Assert.Null(Get("GetPersonByIdentification?Identification=983&EventId=100").ToObject<object>());
        }
    }
}
