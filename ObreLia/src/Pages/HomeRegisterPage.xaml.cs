/*
 * Loads the home registration page's compiled XAML layout, then binds it to a new view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObreLia.ViewModels;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeRegisterPage : ContentPage
    {
        public HomeRegisterPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model, so no binding state is shared between
            // pages.
            this.BindingContext = new HomeRegisterViewModel();
        }
    }
}
