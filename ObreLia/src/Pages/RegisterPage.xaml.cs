/*
 * Fills a registration page's autocomplete box with point-of-sale entries and writes the chosen
 * entry's name back to the view model. The constructor builds the view model first, then copies
 * the static RegisterViewModel.ListData into the collection that feeds autoComplete2. Each
 * suggestion is a gray, word-wrapped label whose font size depends on the device idiom. Picking a
 * suggestion sets the static RegisterViewModel.PuntoDeVentaBinding.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfBusyIndicator.XForms;
using ObreLia.ViewModels;
using System.Collections.ObjectModel;
using ObreLia.Models;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage(string identification)
        {
            InitializeComponent();
            PuntoDeVentaModel model = new PuntoDeVentaModel();
            ObservableCollection<PuntoDeVentaModel> DataCollection = new ObservableCollection<PuntoDeVentaModel>();
            var viewmodel = new RegisterViewModel(identification);
            // Runs after the view model is constructed and copies whatever the static list holds
            // at that moment.
            foreach (PuntoDeVentaModel data in RegisterViewModel.ListData)
            {
                DataCollection.Add(data);
            }
            autoComplete2.BindingContext = model;
            autoComplete2.DataSource = DataCollection;
            // Typed text is matched against Name, and the item template below binds the same
            // property.
            autoComplete2.DisplayMemberPath = "Name";

            //Mention the item template
            autoComplete2.ItemTemplate = new DataTemplate(() =>
            {
                //Create a grid
                Grid grid = new Grid();
                grid.Padding = new Thickness(0.2);

                //Create a label
                Label nameLabel = new Label();
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                nameLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                nameLabel.LineBreakMode = LineBreakMode.WordWrap;
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.BackgroundColor = Color.LightGray;
                nameLabel.TextColor = Color.Black;
                // 12 on phones and 14 on any other idiom, such as a tablet.
                nameLabel.FontSize = Loadfont();


                StackLayout layoutLabel = new StackLayout();
                layoutLabel.Children.Add(nameLabel);

                //Add view to grid
                grid.Children.Add(layoutLabel);

                return new ViewCell { View = grid };
            });
            autoComplete2.SelectionChanged += autoComplete_SelectionChanged;
            this.BindingContext = viewmodel;
        }

        private Double Loadfont()
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                return 12;
            }
            return 14;
        }

        private void autoComplete_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                object selectedData = autoComplete2.SelectedItem;
                // Name is read by reflection, so any selected type with a Name property works. A
                // cleared (null) selection throws inside the try and is ignored, so the binding
                // keeps its previous value.
                RegisterViewModel.PuntoDeVentaBinding =
                    (String)selectedData.GetType().GetProperty("Name").GetValue(selectedData, null);
            }
            catch (Exception)
            {
            }
        }
    }
}
