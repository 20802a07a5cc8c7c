// Stand-in for the few Android types the head uses (Xamarin.Android is not on these machines).
using System;

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        internal void Create(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
