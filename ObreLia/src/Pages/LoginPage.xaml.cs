using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObreLia.ViewModels;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = new LoginViewModel();
        }
    }
}
