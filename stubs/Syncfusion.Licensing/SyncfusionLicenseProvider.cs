// Stand-in for Syncfusion.Licensing (not served). It accepts no key: the app runs unlicensed,
// and this is reported once on stderr.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static bool reported;

        public static void RegisterLicense(string licenseKey)
        {
            if (reported) return;
            reported = true;
            Console.Error.WriteLine("Syncfusion: no valid license key; running unlicensed.");
        }
    }
}
