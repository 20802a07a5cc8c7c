using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using ObreLia.ViewModels;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObreLia.Tests
{
    /// <summary>
    /// Each test gets the service stand-in in-process on localhost:5080 with fresh seed data, a
    /// fresh properties file and gallery, and starts the app from its head as the launcher does.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string Folder = Directory.CreateTempSubdirectory("obrelia").FullName;
        protected WebApplication Service;
        protected TextScreen Screen;

        protected AppTest()
        {
            Environment.SetEnvironmentVariable("FORMS_PROPERTIES_FILE", Path.Combine(Folder, "Properties.json"));
            Environment.SetEnvironmentVariable("MEDIA_GALLERY", Path.Combine(Folder, "gallery"));
            StartService(ObreLiaService.Server.Create("--urls=http://localhost:5080", "--Outbox=" + Path.Combine(Folder, "outbox")));
        }

        protected void StartService(WebApplication service)
        {
            StopService();
            Service = service;
            Task.Run(() => Service.StartAsync()).GetAwaiter().GetResult();
        }

        protected void StopService()
        {
            if (Service == null) return;
            // On a worker thread: the test thread's context is the app's, which nothing pumps here.
            Task.Run(async () =>
            {
                await Service.StopAsync();
                await Service.DisposeAsync();
            }).GetAwaiter().GetResult();
            Service = null;
        }

        /// <summary>Replaces the service with one that answers every call with 404, so calls fail while the connection check passes.</summary>
        protected void FailService() => StartService(WebApplication.Create(new[] { "--urls=http://localhost:5080" }));

        public void Dispose()
        {
            StopService();
            Directory.Delete(Folder, true);
        }

        /// <summary>Starts the app as a new process would, with the register form's statics unset.</summary>
        protected string StartApp()
        {
            RegisterViewModel.PuntoDeVentaBinding = null;
            Draw(0);
            Screen = TextScreen.Start(typeof(ObreLia.Droid.MainActivity).Assembly);
            return Screen.Render();
        }

        protected string Show => Screen.Render();

        protected string Do(params string[] lines)
        {
            foreach (var line in lines) Screen.Input(line);
            return Show;
        }

        /// <summary>
        /// The number of the control on the line holding the last text (each text searched after
        /// the one before it), or of the first numbered line below it.
        /// </summary>
        protected int Control(params string[] texts)
        {
            var lines = Show.Split('\n');
            int i = -1;
            foreach (var text in texts)
            {
                i = Array.FindIndex(lines, i + 1, l => l.Contains(text));
                if (i < 0) throw new Xunit.Sdk.XunitException($"No '{text}' on the screen:\n{Show}");
            }
            for (; i < lines.Length; i++)
            {
                var number = Regex.Match(lines[i], @"^\s*\[(\d+)\]");
                if (number.Success) return int.Parse(number.Groups[1].Value);
            }
            throw new Xunit.Sdk.XunitException($"No control after '{texts.Last()}':\n{Show}");
        }

        protected string Tap(params string[] texts) => Do($"{Control(texts)}");

        protected string Type(string text, string value) => Do($"{Control(text)} {value}");

        /// <summary>Taps the keypad's keys: digits, B (delete), then ok when search is set.</summary>
        protected string Keys(string keys, bool search = true)
        {
            foreach (var key in keys) Tap(key == 'B' ? "borrar.png" : $"num{key}.png");
            return search ? Tap("ok.png") : Show;
        }

        protected string LogIn(string user = "ana@obrelia.example", string password = "clave123", string eventCode = "100", bool remember = false)
        {
            StartApp();
            Type("Usuario", user);
            Type("Contraseña", password);
            Type("Código de evento", eventCode);
            if (remember) Tap("Interruptor");
            return Tap("Ingresar");
        }

        /// <summary>Fixes the register form's photo draw, as a seeded random would: 1 and 5 ask for a photo.</summary>
        protected static void Draw(int number) =>
            typeof(RegisterViewModel).GetField("keptRandomNumber", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, number);

        protected static JToken Get(string method)
        {
            using var client = new HttpClient();
            return JToken.Parse(client.GetStringAsync("http://localhost:5080/api/" + method).GetAwaiter().GetResult() is var body && body.Length > 0 ? body : "null");
        }
    }
}
