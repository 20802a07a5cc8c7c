/*
 * Backs the product delivery tabs for the person in Settings.PersonId. ListProducts holds products
 * fetched with GetProduct, and MyListProducts those fetched per person with
 * GetProductPersonByPersonId; both are narrowed by CustomersFilter. Adding a product posts it for
 * the person and reloads both lists, while deleting removes it from MyListProducts and reloads
 * ListProducts. A single instance is shared through the static Current, which Singleton creates on
 * demand and ProductDeliveryViewModel resets to null when a new person is chosen. Both loads and
 * all commands set the one IsBusy flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using ObreLia.Helper;
using ObreLia.Models;
using ObreLia.Service;

namespace ObreLia.ViewModels
{
    public class ProductsViewModel : ObservableBaseObject
    {
        #region Attributes

        /// <summary>
        /// Public and assignable from outside; null means the next Singleton call creates a fresh
        /// instance.
        /// </summary>
        public static ProductsViewModel Current;

        private DialogService dialogService;
        private CheckConnection checkConnection;
        private bool Busy;
        private string _customersFilter;
        #endregion

        #region Properties

        public ObservableCollection<ProductsModel> ListProducts { get; set; }

        public ObservableCollection<ProductsModel> MyListProducts { get; set; }

        public bool IsBusy
        {
            get => Busy;
            set { Busy = value; OnPropertyChanged("IsBusy"); }
        }

        public string CustomersFilter
        {
            get => _customersFilter;
            set { _customersFilter = value; OnPropertyChanged("CustomersFilter"); }
        }

        #endregion

        #region Commands

        public Command AddProductCommand { get; private set; }
        public Command DeleteProductCommand { get; private set; }
        public Command SearchCustomerCommand { get; private set; }

        #endregion

        #region Constructors

        public ProductsViewModel()
        {
            AddProductCommand = new Command(AddProductAsync);
            DeleteProductCommand = new Command(DeleteProductAsync);
            SearchCustomerCommand = new Command(SearchCustomer);

            dialogService = new DialogService();
            checkConnection = new CheckConnection();

            ListProducts = new ObservableCollection<ProductsModel>();
            MyListProducts = new ObservableCollection<ProductsModel>();

            LoadProductsAsync();
            LoadMyProductsAsync();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns Current, creating it on first use; a new instance starts its loads in the
        /// constructor with whatever Settings.PersonId holds at that moment.
        /// </summary>
        public static ProductsViewModel Singleton()
        {
            if (Current == null)
            {
                Current = new ProductsViewModel();
            }
            return Current;
        }

        /// <summary>
        /// Reloads both lists, keeping only the products whose name or code contains
        /// CustomersFilter, case ignored; an empty filter keeps all.
        /// </summary>
        private void SearchCustomer(object obj)
        {
            LoadProductsAsync();
            LoadMyProductsAsync();
        }

        /// <summary>
        /// Filter test used by both loads. Null Name or Code counts as empty, and matching is a
        /// case-insensitive substring test. E.g. the filter "ab" keeps a product named "Tabla" or
        /// one with code "AB-12".
        /// </summary>
        private bool MatchesFilter(ProductsModel product)
        {
            return string.IsNullOrEmpty(CustomersFilter)
                || (product.Name ?? "").IndexOf(CustomersFilter, StringComparison.OrdinalIgnoreCase) >= 0
                || (product.Code ?? "").IndexOf(CustomersFilter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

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

                        var result = await productServices.DeleteProductPerson(product.ProductPersonId, Settings.EventId);

                        if (result.Code == 1)
                        {
                            // MyListProducts is updated in place rather than refetched; only
                            // ListProducts is reloaded from the server.
                            MyListProducts.Remove(product);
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
        /// After confirmation, delivers the product passed as the command parameter, identified by
        /// its ProductId, to Settings.PersonId for the current event.
        /// </summary>
        private async void AddProductAsync(object obj)
        {
            if (obj != null)
            {
                ProductsModel product = (ProductsModel)obj;
                string message = string.Format("¿Esta seguro de entregar el producto: {0}{1}{2}?", Environment.NewLine, Environment.NewLine, product.Name);

                if (await dialogService.ShowConfirm("Confirmación", message))
                {
                    IsBusy = true;

                    var conection = await checkConnection.CheckConnectionStatus();

                    if (conection.IsSuccess)
                    {
                        ProductServices productServices = new ProductServices();
                        var result = await productServices.AddProductPerson(
                            product.ProductId,
                            Settings.PersonId,
                            Settings.EventId);

                        if (result.Code == 1)
                        {
                            // Both lists are reloaded, so the delivered product is no longer offered.
                            LoadProductsAsync();
                            LoadMyProductsAsync();
                            await dialogService.ShowMessage("Confirmación", "Producto agregado correctamente");
                        }
                        else
                        {
                            // On failure the flow does not return, so it reaches the IsBusy reset
                            // below.
                            await dialogService.ShowMessage("error", "Ocurrio un error entregando el producto");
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
        /// Refills ListProducts from GetProduct called with Constant.AllData, Settings.PersonId and
        /// Settings.EventId, keeping only items that pass MatchesFilter.
        /// </summary>
        private async void LoadProductsAsync()
        {
            try
            {
                IsBusy = true;

                var conection = await checkConnection.CheckConnectionStatus();

                if (conection.IsSuccess)
                {
                    // The list is cleared before the request, so a failed request leaves it empty
                    // rather than showing old items.
                    ListProducts.Clear();

                    ProductServices productServices = new ProductServices();
                    var list = await productServices.GetProduct(Constant.AllData, Settings.PersonId, Settings.EventId);

                    foreach (var product in list.Where(MatchesFilter))
                    {
                        ListProducts.Add(product);
                    }


                    // Raised in addition to the collection's own Add events, so bindings to the
                    // property itself re-read it.
                    OnPropertyChanged("ListProducts");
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

        /// <summary>
        /// Follows the same pattern as LoadProductsAsync for the person's own products. When both
        /// loads are started together they run concurrently, and whichever ends first clears
        /// IsBusy.
        /// </summary>
        private async void LoadMyProductsAsync()
        {
            try
            {
                IsBusy = true;

                var conection = await checkConnection.CheckConnectionStatus();

                if (conection.IsSuccess)
                {
                    // Cleared after the connection check but before the request, so a failed
                    // request leaves the list empty.
                    MyListProducts.Clear();

                    ProductServices productServices = new ProductServices();
                    var list = await productServices.GetProductPersonByPersonId(Settings.PersonId, Settings.EventId);

                    foreach (var product in list.Where(MatchesFilter))
                    {
                        MyListProducts.Add(product);
                    }

                    OnPropertyChanged("MyListProducts");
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
