/*
 * Drives the attendee check-in screen. A numeric keypad builds an identification, and a search
 * looks the person up for the current event. Depending on the result, it offers to register them
 * as new, reports them as already registered, or confirms and records their attendance through
 * PrintPerson. When Settings.Evlano is set, construction also fills the static list
 * RegisterViewModel.ListData with the event's points of sale. IsBusy is raised around each server
 * call and lowered again on each path that raised it, including failures.
 */
using ObreLia.Helper;
using ObreLia.Models;
using ObreLia.Pages;
using ObreLia.Service;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObreLia.ViewModels
{
    public class HomeRegisterViewModel : ObservableBaseObject
    {
        #region Attributes

        private DialogService dialogService;
        private CheckConnection checkConnection;
        private bool _isBusy;
        private string _eventName;
        private string _identification;

        #endregion

        #region Constructors

        public HomeRegisterViewModel()
        {
            IsBusy = false;
            // The event code comes first in brackets; e.g. EventId "12" and EventName "Expo" give
            // "(12) Expo".
            EventName = "(" + Settings.EventId + ") " + Settings.EventName;
            // NumberCommand hands its parameter, the pressed key, to NumberAsync; SearchAsync does
            // not use the parameter it receives.
            NumberCommand = new Command(NumberAsync);
            SearchCommand = new Command(SearchAsync);
            dialogService = new DialogService();
            checkConnection = new CheckConnection();
            // Any failure loading points of sale is swallowed, so the page still opens; ListData
            // is then left empty, so no earlier event's points of sale carry over.
            try
            {
                if (Settings.Evlano)
                {
                    // The load goes through AsyncHelpers.RunSync because a constructor cannot
                    // await.
                    AsyncHelpers.RunSync(() => LoadDataPuntoDeVenta());
                }
                else
                {
                    // Without Evlano the shared list is reset to empty, so points of sale from an
                    // earlier event never carry over.
                    RegisterViewModel.ListData = new List<PuntoDeVentaModel>();
                }
            }
            catch (Exception) { RegisterViewModel.ListData = new List<PuntoDeVentaModel>(); }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Builds a new RegisterViewModel.ListData with one PuntoDeVentaModel per point of sale
        /// returned for Settings.EventId, copying only each Description into Name. Errors from the
        /// service call are not caught here; they reach the constructor's catch.
        /// </summary>
        private async Task LoadDataPuntoDeVenta()
        {
            PersonServices personServices = new PersonServices();
            var listPointOfSale = await personServices.GetPointOfSale(Settings.EventId);

            // The list is replaced only after the request returns, so a failed request leaves the
            // earlier list in place until the constructor's catch resets it.
            RegisterViewModel.ListData = new List<PuntoDeVentaModel>();

            foreach (var pointOfSale in listPointOfSale)
            {
                RegisterViewModel.ListData.Add(new PuntoDeVentaModel()
                {
                    Name = pointOfSale.Description
                });
            }
        }

        /// <summary>
        /// Looks up the typed identification for the current event and branches on the result. Not
        /// found offers a new registration, and a PrintedStatus already set only reports the
        /// earlier registration. Otherwise the user is asked to confirm before PrintPerson records
        /// attendance. After a lookup, every branch clears the typed identification, so the next
        /// attendee starts from an empty field.
        /// </summary>
        private async void SearchAsync(object obj)
        {
            if (!string.IsNullOrEmpty(Identification))
            {
                try
                {
                    IsBusy = true;
                    var conection = await checkConnection.CheckConnectionStatus();

                    if (conection.IsSuccess)
                    {
                        PersonServices personServices = new PersonServices();
                        PersonModel personModel = await personServices.GetPersonByIdentification(Identification, Settings.EventId);

                        // A null result and a result with an empty Identification are both treated
                        // as not found.
                        if (personModel == null || string.IsNullOrEmpty(personModel.Identification))
                        {
                            string message = string.Format("¿La Idetificación {0} no existe, desea agregarla como nueva?", Identification);

                            if (await dialogService.ShowConfirm("Confirmación nuevo registro", message))
                            {
                                // The value is copied before the field is cleared, because
                                // RegisterPage still needs it after Identification is reset.
                                string identification = Identification;
                                Identification = string.Empty;
                                // IsBusy is lowered before navigating, because the return below
                                // skips the reset at the end of the connected branch.
                                IsBusy = false;

                                await App.Navigator.PushAsync(new RegisterPage(identification));
                            
                                return;
                            }

                            Identification = string.Empty;
                            IsBusy = false;

                            return;
                        }

                        // When PrintedStatus is set, only a notice is shown and PrintPerson is not
                        // called again.
                        if (personModel.PrintedStatus)
                        {
                            string messageExist = string.Format("El asistente: {0} {1}",
                                personModel.CompleteNames.ToUpper(),
                                "ya fue registrado previamente");

                            await dialogService.ShowMessage("Confirmación", messageExist);
                            IsBusy = false;
                            // Settings.Identification is written before the field is cleared,
                            // since it copies the current value.
                            Settings.Identification = Identification;
                            Identification = string.Empty;

                            return;
                        }


                        string message1 = string.Format("¿Desea registrar la asistencia de: {0}{1}{2}?", Environment.NewLine, Environment.NewLine, personModel.CompleteNames);

                        if (!await dialogService.ShowConfirm("Confirmación", message1))
                        {
                            Identification = string.Empty;
                        }
                        else
                        {

                            // The field is cleared before the server call, which uses
                            // personModel.Identification instead.
                            Identification = string.Empty;
                            
                            var result = await personServices.PrintPerson(personModel.Identification, Settings.EventId);

                            // Only Code 1 counts as success and stores the attendee's
                            // identification in Settings; any other code shows an error.
                            if (result.Code == 1)
                            {
                                Settings.Identification = personModel.Identification;
                                await dialogService.ShowMessage("Confirmación", "Asistente actualizado con éxito");
                            }
                            else
                            {
                                await dialogService.ShowMessage("Error", "Ocurrio un error actualizando el asistente");
                            }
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
        /// Handles one keypad press: "B" deletes the last character, and any other key is appended
        /// unless 15 characters are already typed. E.g. "123" with "4" gives "1234", and "B" then
        /// gives "123" again. A null Identification plus "5" gives "5", because string
        /// concatenation treats null as empty. At length 15, "B" still works because it is tested
        /// first. obj must not be null, since ToString is called on it.
        /// </summary>
        private async void NumberAsync(object obj)
        {
            if (obj.ToString().Equals("B"))
            {
                if (!string.IsNullOrEmpty(Identification))
                {
                    // "B" on an empty or null field changes nothing.
                    Identification = Identification.Substring(0, Identification.Length - 1);
                }

            }
            else if (Identification != null && Identification.Length == 15)
            {
                await dialogService.ShowMessage("Alerta", "No se permiten ingresar mas de 15 números");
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

        public string EventName
        {
            get => _eventName;
            set { _eventName = value; OnPropertyChanged("EventName"); }
        }

        /// <summary>
        /// Every set raises a change notification, so each key press and each clear updates the
        /// bound entry.
        /// </summary>
        public string Identification
        {
            get => _identification;
            set { _identification = value; OnPropertyChanged("Identification"); }
        }
        #endregion

        public Command NumberCommand { get; private set; }
        public Command SearchCommand { get; private set; }
    }
}
