/*
 * Tabbed product page loaded from XAML, with the iOS tab bar colours reset to platform defaults.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsTabbedPage : TabbedPage
    {
        public ProductsTabbedPage()
        {
            InitializeComponent();

            // Placed after InitializeComponent so it overrides any bar colours the XAML sets.
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarBackgroundColor = Color.Default;
                BarTextColor = Color.Default;
            }
        }
    }
}
