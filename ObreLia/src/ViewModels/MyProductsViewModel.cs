/*
 * Lists the products recorded for the person in Settings.PersonId for the current event and lets
 * the user remove one. The constructor starts the load without awaiting it, so the page opens with
 * an empty MyListProducts that fills once the request completes. When the user confirms a deletion
 * and the server accepts it, the whole list is fetched again rather than the item being removed
 * locally.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using ObreLia.Helper;
using ObreLia.Service;
using ObreLia.Models;

namespace ObreLia.ViewModels
{
    public class MyProductsViewModel : ObservableBaseObject
    {
        #region Attributes

        private DialogService dialogService;
        private CheckConnection checkConnection;
        private bool Busy;
        #endregion

        #region Properties

        /// <summary>
        /// Because this is an ObservableCollection, Clear and Add raise their own change events and
        /// the property itself never needs to be reassigned.
        /// </summary>
        public ObservableCollection<ProductsModel> MyListProducts { get; set; }

        public Command DeleteProductCommand { get; private set; }

        public bool IsBusy
        {
            get => Busy;
            set { Busy = value; OnPropertyChanged("IsBusy"); }
        }
        #endregion

        #region Constructors

        public MyProductsViewModel()
        {
            DeleteProductCommand = new Command(DeleteProductAsync);

            MyListProducts = new ObservableCollection<ProductsModel>();
            dialogService = new DialogService();
            checkConnection = new CheckConnection();

            // LoadProductsAsync is async void, so the constructor returns before the list arrives,
            // and any error is shown by that method itself.
            LoadProductsAsync();
        }
        #endregion

        #region Methods

        /// <summary>
        /// obj is the command parameter cast to ProductsModel; a null parameter is ignored, and
        /// nothing happens unless the user confirms.
        /// </summary>
        private async void DeleteProductAsync(object obj)
        {
            if (obj != null)
            {
                ProductsModel product = (ProductsModel)obj;
                string message = string.Format("¿Esta seguro de eliminar el producto: {0}{1}{2}?", Environment.NewLine, Environment.NewLine, product.Name);

                if (await dialogService.ShowConfirm("Confirmación", message))
                {
                    IsBusy = true;

                    var conection = await checkConnection.CheckConnectionStatus();

                    if (conection.IsSuccess)
                    {
                        ProductServices productServices = new ProductServices();

                        // Deletion is keyed by ProductPersonId, not by ProductId.
                        var result = await productServices.DeleteProductPerson(product.ProductPersonId, Settings.EventId);

                        if (result.Code == 1)
                        {
                            // The reload is not awaited and sets IsBusy itself, so the success
                            // message can open while the reload is still running.
                            LoadProductsAsync();
                            await dialogService.ShowMessage("Confirmación", "Producto eliminado correctamente");
                        }
                        else
                        {
                            await dialogService.ShowMessage("Confirmación", "Ocurrio un error");
                            IsBusy = false;
                            return;
                        }
                    }
                    else
                    {
                        await dialogService.ShowMessage("Error", "No hay conexion a internet");
                        IsBusy = false;
                        return;
                    }

                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Clears and refills MyListProducts for Settings.PersonId; an exception shows an error,
        /// leaving the list as it was before.
        /// </summary>
        private async void LoadProductsAsync()
        {
            try
            {
                IsBusy = true;

                var conection = await checkConnection.CheckConnectionStatus();

                if (conection.IsSuccess)
                {
                    ProductServices productServices = new ProductServices();
                    var list = await productServices.GetProductPersonByPersonId(Settings.PersonId, Settings.EventId);

                    // A lost connection returns before this point, so the previous items stay
                    // shown.
                    MyListProducts.Clear();

                    foreach (var product in list)
                    {
                        MyListProducts.Add(product);
                    }
                }
                else
                {
                    await dialogService.ShowMessage("Error", "No hay conexion a internet");
                    IsBusy = false;
                    return;
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                await dialogService.ShowMessage("Error", "Ocurrio un error intenta de nuevo");
            }
        }
        #endregion
    }
}
