/*
 * Binds the page to the view model from ProductsViewModel.Singleton() and paints a tapped cell's
 * view white.
 */
using System;
using ObreLia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObreLia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductsPage : ContentPage
	{
		public ProductsPage()
		{
			InitializeComponent();
			BindingContext = ProductsViewModel.Singleton();
		}

		private void ViewCell_Tapped(object sender, EventArgs e)
		{
			var item = sender as ViewCell;
			// A cell with no content view is left unchanged.
			if (item.View != null) item.View.BackgroundColor = Color.White;		
		}
	}
}
