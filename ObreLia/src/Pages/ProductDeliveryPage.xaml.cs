/*
 * Creates one view model, makes it the page's binding context, and when the toolbar item is tapped
 * copies the saved identification setting into that same view model.
 */
using ObreLia.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDeliveryPage : ContentPage
    {
        ProductDeliveryViewModel productDeliveryViewModel = new ProductDeliveryViewModel();

        public ProductDeliveryPage()
        {
            InitializeComponent();
            BindingContext = productDeliveryViewModel;
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Writes to the same instance set as BindingContext, so the page's bindings read this
            // value.
            productDeliveryViewModel.Identification = Helper.Settings.Identification;
        }
    }
}
