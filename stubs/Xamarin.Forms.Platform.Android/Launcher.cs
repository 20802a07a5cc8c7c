// Stand-in for Android's launcher: linked into the head, it starts the head's MainLauncher
// activity and runs the text screen (stubs/Xamarin.Forms.Platform.Android).
static class Launcher
{
    static void Main() => Xamarin.Forms.Platform.Android.TextScreen.Run(typeof(Launcher).Assembly);
}
