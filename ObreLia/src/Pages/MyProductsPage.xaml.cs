/*
 * Binds the page to the view model from ProductsViewModel.Singleton() and, when a list cell is
 * tapped, turns that cell's view background white.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObreLia.ViewModels;
using ObreLia.Models;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProductsPage : ContentPage
    {
        public MyProductsPage()
        {
            BindingContext = ProductsViewModel.Singleton();
            InitializeComponent();
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            var myViewCell = ((ViewCell)sender);
            // A ViewCell can have a null View, so this check avoids a null reference before the
            // color is set.
            if (myViewCell.View != null)
            {
                myViewCell.View.BackgroundColor = Color.White;
            }
        }
    }
}
