/*
 * Sets up the app at launch by registering the Syncfusion license, making the Android window
 * resize for the soft keyboard and loading the FontAwesome icon modules, then choosing the first
 * page from stored settings. A remembered login opens the master page unless it is 12 or more
 * hours old; in that case the saved session fields are cleared and the login page opens. Navigator
 * and Master can be set only from inside the assembly.
 */
using Plugin.Iconize;
using Plugin.Iconize.Fonts;
using ObreLia.Helper;
using ObreLia.Pages;
using Syncfusion.Licensing;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace ObreLia
{
    public partial class App : Application
    {

        public static NavigationPage Navigator{get;internal set;}
        public static MasterPage Master { get; internal set; }
 
        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");            
            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            InitializeComponent();

            Iconize.With(new FontAwesomeRegularModule())
            .With(new FontAwesomeBrandsModule())
            .With(new FontAwesomeSolidModule());
            Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);            
            

            if (Settings.IsRemembered)
            {
                // Counts whole elapsed hours since Settings.Date, with the fraction dropped. For
                // example, 11h59m gives 11 and keeps the session, while 12h00m gives 12 and
                // expires it.
                if ((int)(DateTime.Now - Convert.ToDateTime(Settings.Date)).TotalHours >= 12)
                {
                    Settings.EventId = string.Empty;
                    Settings.SystemUser = string.Empty;
                    Settings.Password = string.Empty;
                    Settings.IsRemembered = false;
                    // Habeasdata is set to true here rather than cleared like the other fields.
                    Settings.Habeasdata = true;
                    Settings.Date = string.Empty;
                    MainPage = new Pages.LoginPage();
                }
                else
                {
                    MainPage = new Pages.MasterPage();
                }
            }
            else
            {

                MainPage = new Pages.LoginPage();
            }
        }

        protected override void OnStart()
        {
            
        }

        protected override void OnSleep()
        {
           
        }

        protected override void OnResume()
        {
            
        }

        /// <summary>
        /// Sets the tapped cell's background to white, and leaves a cell with no View unchanged.
        /// </summary>
        void ViewCell_Tapped(object sender, System.EventArgs e)
        {
            var cell = (Xamarin.Forms.ViewCell)sender;
            if (cell.View != null) 
            {
                cell.View.BackgroundColor = Color.White;
            }
        }
    }
}
