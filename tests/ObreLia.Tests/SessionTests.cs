/*
 * Tests drive the app's text screens through the base class helpers (StartApp, LogIn, Tap, Type,
 * Do) and check both the rendered text and the JSON file named by the FORMS_PROPERTIES_FILE
 * environment variable. Remembered seeds that file before a start, and Stored reads it back after
 * a step, so each assertion sees what the app itself wrote. Server behaviour is varied by passing
 * a web app to StartService or by calling StopService.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObreLia.Tests
{
    /// <summary>Start, log in, side menu and sign out.</summary>
    public class SessionTests : AppTest
    {
        /// <summary>
        /// Seeds a remembered session for event 100 whose Date lies hoursAgo before now, written in
        /// the current culture's default DateTime format.
        /// </summary>
        void Remembered(double hoursAgo) => File.WriteAllText(Environment.GetEnvironmentVariable("FORMS_PROPERTIES_FILE"), new JObject
        {
            ["IsRemembered"] = true, ["Date"] = DateTime.Now.AddHours(-hoursAgo).ToString(), ["EventId"] = "100",
            ["EventName"] = "Congreso de Cardiología", ["SystemUser"] = "ana@obrelia.example", ["Password"] = "clave123",
        }.ToString());

        /// <summary>
        /// Re-reads and parses the file on every access, so each use reflects the app's latest
        /// write rather than a cached copy.
        /// </summary>
        JObject Stored => JObject.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("FORMS_PROPERTIES_FILE")));

        [Fact]
        public void StartWithoutSessionOpensLogin()
        {
            var screen = StartApp();
            Assert.StartsWith("== Ingreso ==", screen);
            Assert.Contains("Usuario:", screen);
        }

        [Fact]
        public void RememberedSessionLastsUnderTwelveWholeHours()
        {
            // 11.9 hours old still opens the main screen for the stored event.
            Remembered(11.9);
            Assert.Contains("(100) Congreso de Cardiología", StartApp());

            // At exactly 12 hours the session has expired: the app starts at login and clears the
            // remembered flag, event id and date.
            Remembered(12);
            Assert.StartsWith("== Ingreso ==", StartApp());
            Assert.False((bool)Stored["IsRemembered"]);
            Assert.Equal("", (string)Stored["EventId"]);
            Assert.Equal("", (string)Stored["Date"]);
        }

        [Fact]
        public void LoginStoresTheEventAndRememberedLoginOpensTheMainScreenNextStart()
        {
            var screen = LogIn(remember: true);
            Assert.Contains("== Registro ==", screen);
            Assert.Contains("(100) Congreso de Cardiología", screen);
            // A successful login also stores these three flags, and all are true for this account.
            Assert.True((bool)Stored["Habeasdata"] && (bool)Stored["Evlano"] && (bool)Stored["TakePhoto"]);
            Assert.Equal("clave123", (string)Stored["Password"]);

            Assert.Contains("(100) Congreso de Cardiología", StartApp());
        }

        [Fact]
        public void LoginWithoutRememberStartsAtLoginAgain()
        {
            LogIn();
            // Without remember the flag is stored false, so the next start opens login.
            Assert.False(Stored.Value<bool>("IsRemembered"));
            Assert.StartsWith("== Ingreso ==", StartApp());
        }

        [Fact]
        public void EmptyLoginFieldsAreReportedInOrder()
        {
            StartApp();
            // Checks run in field order: user, then password, then event code; Do("") dismisses
            // each error before the next field is typed.
            Assert.Equal("** Error: Debe ingresar un usuario. [Aceptar]", Tap("Ingresar"));
            Do("");
            Type("Usuario", "ana@obrelia.example");
            Assert.Equal("** Error: Debe ingresar una clave. [Aceptar]", Tap("Ingresar"));
            Do("");
            Type("Contraseña", "clave123");
            Assert.Equal("** Error: Debe ingresar una código de evento. [Aceptar]", Tap("Ingresar"));
        }

        [Theory]
        [InlineData("ana@obrelia.example", "mala", "100", "Usuario o contraseña invalido")]
        [InlineData("luis@obrelia.example", "clave456", "100", "El usuario no tine permisos para atender este evento, contacte el administrador")]
        [InlineData("ana@obrelia.example", "clave123", "999", "El evento al cual esta tratando de ingresar no existe")]
        public void RefusedLoginSaysWhy(string user, string password, string eventCode, string message)
        {
            // Each refusal shows its own message, and dismissing it returns to the login screen.
            Assert.Equal($"** Error: {message} [Aceptar]", LogIn(user, password, eventCode));
            Assert.StartsWith("== Ingreso ==", Do(""));
        }

        [Fact]
        public void LoginFailingOnTheServerAsksToTryAgain()
        {
            // A web app on port 5080 answers POST /api/LoginSystemUser with status 500, which must
            // produce the generic retry message.
            var failing = WebApplication.Create(new[] { "--urls=http://localhost:5080" });
            failing.MapPost("/api/LoginSystemUser", () => Results.StatusCode(500));
            StartService(failing);
            Assert.Equal("** Error: Ocurrio un error intenta de nuevo [Aceptar]", LogIn());
        }

        [Fact]
        public void LoginWithoutTheServiceNeedsAConnection()
        {
            StopService();
            Assert.Equal("** Error: Necesita estar conectado a internet para ingresar a este evento. [Aceptar]", LogIn());
        }

        [Fact]
        public void MenuShowsTheUserAndOpensEachEntry()
        {
            LogIn();
            // The menu names the signed-in user; each entry leaves the menu, so it is reopened
            // before the next tap.
            var menu = Do("menu");
            Assert.Contains("ana@obrelia.example", menu);
            Assert.Contains("== Registro entrega productos ==", Tap("Entrega de muestras"));
            Do("menu");
            Assert.Contains("REPORTE PRODUCTOS Y ASISTENCIA", Tap("Reportes"));
            Do("menu");
            Assert.Contains("INGRESE SU CEDULA PARA REGISTRAR SU ASISTENCIA", Tap("Inicio"));
        }

        [Fact]
        public void SignOutAsksThenClearsTheSession()
        {
            LogIn(remember: true);
            Do("menu");
            Assert.Equal("** Confirmación: ¿Esta seguro de cerrar sesion? [Si (s) / No]", Tap("Cerrar sesion"));
            // Answering "n" keeps the current screen and leaves the remembered session in the
            // file.
            Assert.DoesNotContain("== Ingreso ==", Do("n"));
            Assert.True((bool)Stored["IsRemembered"]);

            Do("menu");
            Tap("Cerrar sesion");
            // Answering "s" returns to login, clears the remembered flag and stored user, and the
            // next start stays at login.
            Assert.StartsWith("== Ingreso ==", Do("s"));
            Assert.False((bool)Stored["IsRemembered"]);
            Assert.Equal("", (string)Stored["SystemUser"]);
            Assert.StartsWith("== Ingreso ==", StartApp());
        }
    }
}
