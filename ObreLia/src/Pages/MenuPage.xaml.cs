/*
 * Builds the menu page from compiled XAML and binds it to a fresh MenuViewModel.
 */
using ObreLia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
	{
		public MenuPage ()
		{
			var viewModel = new ViewModels.MenuViewModel();
			InitializeComponent ();
			// Child elements created by InitializeComponent inherit this binding context.
			BindingContext = viewModel;
		}
	}
}
