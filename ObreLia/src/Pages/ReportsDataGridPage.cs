/*
 * Builds a Xamarin.Forms page bound to a new ReportsDataGridViewModel, and paints a tapped cell's
 * view white.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsDataGridPage : ContentPage
    {

        public ReportsDataGridPage()
        {
            InitializeComponent();
            BindingContext = new ViewModels.ReportsDataGridViewModel();
        }




        void ViewCell_Tapped(object sender, EventArgs e)
        {
            // The cast throws if this handler is wired to anything but a ViewCell.
            var origin = (ViewCell)sender;
            // A cell with no content view is left unchanged.
            if (origin.View != null)
            {
                origin.View.BackgroundColor = Color.White;
            }

        }


    }
}
