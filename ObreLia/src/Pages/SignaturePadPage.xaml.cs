/*
 * Shows a consent and signature screen for a person handed in by the caller. The constructor
 * copies that person's fields into a RegisterViewModel that becomes the page's binding context,
 * fills the name, identification and date labels, and renders two consent texts as HTML. On a
 * button click, the handler requires the consent switch to be on and a large enough PNG from the
 * signature pad. It then turns the image into bytes with ReadFully, stores them on the view model
 * and runs its AddPersonSignatureCommand. The view model is the state shared between the
 * constructor and the click handler.
 */
using System;
using ObreLia.Helper;
using ObreLia.Models;
using ObreLia.ViewModels;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturePadPage : ContentPage
    {
        /// <summary>
        /// Created by the field initializer, so it exists before the constructor body runs; the
        /// constructor fills it and the click handler later adds the signature to this same
        /// instance.
        /// </summary>
        private RegisterViewModel registerViewModel = new RegisterViewModel("");
        private DialogService dialogService;
        /// <summary>
        /// Static, so it is shared by all instances of this page, and each new page overwrites it.
        /// </summary>
        private static PersonModel personModel;

        public SignaturePadPage(PersonModel personModelsend)
        {
            // Must run first because it creates the named XAML elements used below (TxtName,
            // TextSignature, signature, txtterminos); before it they are null.
            this.InitializeComponent();
            this.dialogService = new DialogService();
            personModel = personModelsend;
            this.BindingContext = this.registerViewModel;

            // Copies the person's fields onto the view model one by one; personModelsend must not
            // be null, or this first access throws NullReferenceException.
            this.registerViewModel.DocumentType = personModelsend.DocumentType;
            this.registerViewModel.Identification = personModelsend.Identification;
            this.registerViewModel.Names = personModelsend.Names;
            this.registerViewModel.Surnames = personModelsend.Surnames;
            this.registerViewModel.Company = personModelsend.Company;
            this.registerViewModel.PersonalAddress = personModelsend.PersonalEmail;
            this.registerViewModel.Phone = personModelsend.Phone;

            // Both parts are upper-cased with the current culture and joined by one space, so
            // "ana" and "ruiz" give "ANA RUIZ"; a null Names or Surnames throws here.
            TxtName.Text = personModelsend.Names.ToUpper() + " " + personModelsend.Surnames.ToUpper();
            TxtIdentification.Text = personModelsend.Identification;
            // Uses the device's local time when the page is built, not when the user signs; in
            // this custom format "/" is replaced by the current culture's date separator.
            TxtDate.Text = DateTime.Now.ToString("dd/MM/yyyy");

            // Plain text with no markup; it becomes the paragraph of the second HTML document.
            string publicationText = "Con el fin de garantizar la transparencia de las relaciones entre los actores del" +
                        " sector salud y las Compañías, de conformidad con lo establecido en la Resolución 2881" +
                        " de 2018 y cualquiera que la modifique, revoque o adicione, usted autoriza en forma permanente" +
                        " al Ministerio de Salud y Protección Social (o la entidad que lo llegue a reemplazar), para que publique" +
                        " la información que sea reportada a su nombre por parte de la(s) Compañía(s) en el Registro de Transferencias" +
                        " de Valor del Sector Salud relacionada con el valor de los pagos o transferencias de valor hechas a su favor:";

            // This text goes into the first label, TextSignature, and publicationText goes into
            // TextSignature2.
            string dataProcessingText = "Mediante la firma o aceptación del presente documento, Usted autoriza a Compañía Uno de Colombia S.A.," +
                         " Compañía Dos S.A., Compañía Tres de Colombia S.A., Compañía Cuatro S.A." +
                         "identificadas con los NIT.900000001 - 1; 900000002 - 2; 900000003 - 3 y 900000004 - 4, respectivamente " +
                         "(quienes en adelante se denominarán las “Compañías”), en calidad de Responsable del tratamiento de los datos " +
                         "personales que se puedan llegar a obtener de Usted, y al tercero que las Compañías lleguen a designar en " +
                         "calidad de Encargado, a recolectarlos, almacenarlos, usarlos, publicarlos, transmitirlos, transferirlos y " +
                         "en general tratarlos para los fines que se establecen a continuación:" +
                         "<h5>Contacto por cualquier medio conocido o por conocer para:</h5>" +
                         "<ul><li> Visitas médicas, envío o intercambio de comunicación relacionada con temas promocionales," +
                         " comerciales, médicos, científicos y técnicos </li>" +
                         " <li> Envío o intercambios con el fin de entrega de muestras médicas </li>" +
                         "<li> Realización de encuestas y solicitud de su opinión profesional </li>" +
                         "<li> Intercambio de información relacionada con invitaciones a todo tipo de eventos, congresos, seminarios" +
                         " y charlas científicas, médicas y académicas</li>" +
                         "<li> Negociación, celebración y cumplimiento de contratos de prestación de servicios </li> " +
                         "</ul>" +
                         "Como titular usted tiene los derechos previstos en la Constitución y en la Ley 1581 de 2012 y cualquiera " +
                         "que la modifique, revoque o adicione, y en particular tiene derecho a: i) acceder en forma gratuita a los " +
                         "datos proporcionados que hayan sido objeto de tratamiento, ii) actualizar y rectificar su información frente " +
                         "a datos parciales, inexactos, incompletos, fraccionados, que induzcan a error o aquellos cuyo tratamiento " +
                         "esté prohibido o no haya sido autorizado, iii) solicitar prueba de la " +
                         "autorización otorgada, iv) presentar quejas ante la Superintendencia de Industria y " +
                         "Comercio quejas por infracciones a lo dispuesto en la normatividad vigente, v) revocar la autorización " +
                         "otorgada y / o solicitar la supresión parcial o total de los datos personales, a menos que exista un " +
                         "deber legal o contractual que haga imperativo conservar la información, y, vi) abstenerse de responder " +
                         "las preguntas sobre datos sensibles o sobre datos de las niñas y niños y adolescentes." +
                         "<br/>" +
                         "Estos derechos los podrá ejercer a través de los canales o medios dispuestos por las Compañías para la " +
                         "atención de requerimientos relacionados con el tratamiento de los datos personales y el ejercicio de los " +
                         "derechos mencionados " +
                         "<ul><li>Dirección oficinas: Calle Ejemplo 1 # 2 – 3, Piso 4 en la ciudad de Bogotá (Colombia).</li>" +
                         "<li>Correo electrónico: protecciondedatos@empresa.example</li>" +
                         "<li>Teléfono: (+57) 1 5550100</li></ul>" +
                         "Puede consultar la Política de Privacidad de la Compañía en Registro Nacional de Bases de Datos, " +
                         "administrado por la Superintendencia de Industria y Comercio o en el siguiente enlace: " +
                         "http://www.empresa.example/privacidad";


            // Each legal text is wrapped in a small HTML document with a UTF-8 charset, justified
            // text and a sans-serif font. The result goes to HtmlFormattedLabel, which receives
            // the markup as its Text. dataProcessingText already contains h5, ul and br tags, so
            // it is placed inside the paragraph as raw markup.
            string html = "<html> <head><meta charset=\"UTF-8\"><head><body  style=\"text-align: justify; font-family:Arial,Helvetica,sans-serif;\">"
                        + string.Format("<p>{0}</p>", dataProcessingText) + "</body></html>";
            // Uses the same wrapper as html; the two documents differ only in the paragraph they
            // enclose.
            string html2 = "<html> <head><meta charset=\"UTF-8\"><head><body  style=\"text-align: justify; font-family:Arial,Helvetica,sans-serif;\">"
                       + string.Format("<p>{0}</p>", publicationText) + "</body></html>";

            TextSignature.Text = html;
            TextSignature2.Text = html2;
        }

        /// <summary>
        /// Is async void because it is an event handler, so no caller awaits it or sees its
        /// exceptions.
        /// </summary>
        async void Button_ClickedAsync(System.Object sender, System.EventArgs e)
        {
            // The switch is checked before the pad is read, so with the switch off the user sees
            // only the consent message, even when the pad is also empty.
            if (!this.txtterminos.IsToggled)
            {
                await this.dialogService.ShowMessage("Error", "Debe aceptar el tratamiento de sus datos personales para los fines descritos");
                return;
            }
            var stream = await signature.GetImageStreamAsync(SignatureImageFormat.Png);
            // Rejects a missing stream or a PNG of 800 bytes or less; reading Length needs a
            // seekable stream, otherwise it throws NotSupportedException.
            if (stream == null || stream.Length <= 800)
            {
                // The null-conditional call disposes a rejected stream when there is one and skips
                // disposal when it is null.
                stream?.Dispose();
                await this.dialogService.ShowMessage("Error", "Debe ingresar una firma valida");
                return;
            }
            // ReadFully reads from the stream's current position to its end, so the bytes start
            // wherever the pad left that position.
            byte[] data = ReadFully(stream);
            stream.Dispose();
            this.registerViewModel.Signature = data;
            // Signature is set before Execute so the view model already holds the bytes when its
            // command runs. Execute gets a null parameter and is not awaited, so this handler ends
            // as soon as Execute returns.
            this.registerViewModel.AddPersonSignatureCommand.Execute(null);
        }
        /// <summary>
        /// Copies a stream of unknown length into an array in fixed-size chunks. For example, a
        /// 40,000-byte stream is read as 16,384, then 16,384, then 7,232 bytes, and the loop stops
        /// on the next read, which returns 0.
        /// </summary>
        public static byte[] ReadFully(System.IO.Stream input)
        {
            // One 16 KB buffer is reused for every read; only the first read bytes of each pass
            // are written.
            byte[] buffer = new byte[16 * 1024];
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                int read;
                // Read may return fewer bytes than asked before the end, so only a return of 0
                // ends the loop.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                // ToArray copies exactly the written bytes into a new array, which stays usable
                // after the using block disposes the MemoryStream.
                return ms.ToArray();
            }
        }
    }
}
