using Xamarin.Forms;

namespace ObreLia.Helper
{
    /// <summary>
    /// The session and event settings, kept in Application.Properties and saved on each set; an
    /// unset value reads "" or false.
    /// </summary>
    public static class Settings
    {
        public static string EventId { get => Get(nameof(EventId), ""); set => Set(nameof(EventId), value); }

        public static string EventName { get => Get(nameof(EventName), ""); set => Set(nameof(EventName), value); }

        public static string SystemUser { get => Get(nameof(SystemUser), ""); set => Set(nameof(SystemUser), value); }

        public static string Password { get => Get(nameof(Password), ""); set => Set(nameof(Password), value); }

        public static string Date { get => Get(nameof(Date), ""); set => Set(nameof(Date), value); }

        public static string Identification { get => Get(nameof(Identification), ""); set => Set(nameof(Identification), value); }

        public static string PersonId { get => Get(nameof(PersonId), ""); set => Set(nameof(PersonId), value); }

        public static bool IsRemembered { get => Get(nameof(IsRemembered), false); set => Set(nameof(IsRemembered), value); }

        public static bool Habeasdata { get => Get(nameof(Habeasdata), false); set => Set(nameof(Habeasdata), value); }

        public static bool Evlano { get => Get(nameof(Evlano), false); set => Set(nameof(Evlano), value); }

        public static bool TakePhoto { get => Get(nameof(TakePhoto), false); set => Set(nameof(TakePhoto), value); }

        static T Get<T>(string key, T unset)
        {
            return Application.Current.Properties.TryGetValue(key, out object value) && value is T stored ? stored : unset;
        }

        static void Set(string key, object value)
        {
            Application.Current.Properties[key] = value;
            Application.Current.SavePropertiesAsync();
        }
    }
}
