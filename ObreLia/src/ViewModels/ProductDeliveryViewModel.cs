/*
 * Drives the product delivery screen. The keypad builds an identification of up to 10 characters,
 * and the search looks the attendee up for the current event. A person who is not found is only
 * reported. After confirmation, the attendee's identification and PersonId are stored in Settings
 * and ProductsTabbedPage is pushed; ProductsViewModel then loads its lists with Settings.PersonId.
 */
using ObreLia.Helper;
using ObreLia.Models;
using ObreLia.Pages;
using ObreLia.Service;
using System;
using Xamarin.Forms;

namespace ObreLia.ViewModels
{
    public class ProductDeliveryViewModel: ObservableBaseObject
    {
        #region Attributes

        private CheckConnection checkConnection;
        private DialogService dialogService;
        
        private bool _isBusy;
        private string _identification;
        private string _eventName;

        #endregion

        #region Constructors

        public ProductDeliveryViewModel()
        {
            IsBusy = false;
            EventName = "(" + Settings.EventId + ") " + Settings.EventName;
            NumberCommand = new Command(NumberAsync);
            SearchCommand = new Command(SearchAsync);
            dialogService = new DialogService();
            checkConnection = new CheckConnection();
        }
        #endregion

        #region Methods

        private async void SearchAsync(object obj)
        {
            if (!string.IsNullOrEmpty(Identification))
            {
                try
                {
                    // Dropping the shared instance makes the next ProductsViewModel.Singleton call
                    // build a new one, which loads products for the person chosen here rather than
                    // keeping the previous person's lists.
                    ProductsViewModel.Current = null;
                    IsBusy = true;

                    var conection = await checkConnection.CheckConnectionStatus();


                    if (conection.IsSuccess)
                    {

                        PersonServices personServices = new PersonServices();

                        PersonModel personModel = await personServices.GetPersonByIdentification(Identification, Settings.EventId);

                        // Found means a non-null result with a non-empty Identification.
                        if (personModel != null && !string.IsNullOrEmpty(personModel.Identification))
                        {
                            
                            string message = string.Format("¿Desea entregar productos a : {0}{1}{2}?",
                                    Environment.NewLine,
                                    Environment.NewLine,
                                    personModel.CompleteNames.ToUpper());

                            if (!await dialogService.ShowConfirm("Confirmación", message))
                            {
                                Identification = string.Empty;
                            }
                            else
                            {
                                Identification = string.Empty;                                
                                // Both Settings values are written before navigation, since the
                                // products screen loads with Settings.PersonId; PersonId is stored
                                // as text.
                                Settings.Identification = personModel.Identification;
                                Settings.PersonId = personModel.PersonId.ToString();
                                await App.Navigator.PushAsync(new ProductsTabbedPage());
                            }

                        }
                        else
                        {
                            // The typed identification is not cleared on this branch.
                            await dialogService.ShowMessage("Error", "Asistente no registrado");
                        }

                        IsBusy = false;
                    }
                    else
                    {
                        await dialogService.ShowMessage("Error", "No hay conexion a internet");
                        IsBusy = false;
                    }
                }
                catch (Exception)
                {
                    IsBusy = false;
                    await dialogService.ShowMessage("Error", "Ocurrio un error intenta de nuevo");
                }
            }
            else
            {
                await dialogService.ShowMessage("Error", "Debes ingresar una cedula valida");
            }
        }

        /// <summary>
        /// Uses the same keypad handling as check-in, capped at 10 characters. At length 10, any
        /// key except "B" only shows an alert; e.g. ten digits followed by "7" leave the value
        /// unchanged.
        /// </summary>
        private async void NumberAsync(object obj)
        {
            if (obj.ToString().Equals("B"))
            {
                if (!string.IsNullOrEmpty(Identification))
                {
                    Identification = Identification.Substring(0, Identification.Length - 1);
                }

            }
            else if (Identification != null && Identification.Length == 10)
            {
                await dialogService.ShowMessage("Alerta", "No se permiten ingresar mas de 10 números");
            }
            else
            {
                Identification += obj.ToString();
            }
        }
        #endregion
        #region Properties

        public bool IsBusy
        {
            get => _isBusy;
            set { _isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        public string Identification
        {
            get => _identification;
            set { _identification = value; OnPropertyChanged("Identification"); }
        }

        public string EventName
        {
            get => _eventName;
            set { _eventName = value; OnPropertyChanged("EventName"); }
        }
        #endregion

        public Command NumberCommand { get; private set; }
        public Command SearchCommand { get; private set; }
    }
}
