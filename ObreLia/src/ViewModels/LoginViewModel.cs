/*
 * Handles the sign-in screen. LoginAsync checks that user, password and event code are filled and
 * that a connection is available, then sends the credentials with the event code to
 * LoginSystemUser. On response code 1, the event and user details are written to Settings, from
 * which the other view models read values such as EventId and EventName, and the app's main page
 * becomes MasterPage. Codes 2 to 5 each show their own message, while a null response or any other
 * code only lowers IsBusy.
 */
using System;
using Xamarin.Forms;
using ObreLia;
using ObreLia.Helper;
using ObreLia.Models;
using ObreLia.Service;
using ObreLia.Pages;

namespace ObreLia.ViewModels
{
    public class LoginViewModel : ObservableBaseObject
    {
        #region Attributes

        private DialogService dialogService;
        private CheckConnection checkConnection;
        private bool _isBusy;
        private string _user;
        private string _password;
        private string _eventCode;
        private bool _isRemembered;
        #endregion

        #region Constructors

        public LoginViewModel()
        {
            LoginCommand = new Command(LoginAsync);
            dialogService = new DialogService();
            checkConnection = new CheckConnection();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fields are checked in the order User, Password, EventCode, and only the first empty one
        /// is reported.
        /// </summary>
        private async void LoginAsync(object obj)
        {
            if (string.IsNullOrEmpty(User))
            {
                await dialogService.ShowMessage("Error", "Debe ingresar un usuario.");
                return;
            }

            if (string.IsNullOrEmpty(Password))
            {
                await dialogService.ShowMessage("Error", "Debe ingresar una clave.");
                return;
            }

            if (string.IsNullOrEmpty(EventCode))
            {
                await dialogService.ShowMessage("Error", "Debe ingresar una código de evento.");
                return;
            }

            IsBusy = true;

            var connection = await checkConnection.CheckConnectionStatus();

            if (!connection.IsSuccess)
            {
                IsBusy = false;
                await dialogService.ShowMessage("Error", "Necesita estar conectado a internet para ingresar a este evento.");
                return;
            }

            LoginServices loginServices = new LoginServices();
            SystemUserModel systemUser = new SystemUserModel()
            {
                SystemUser = User,
                Password = Password
            };

            // The event code is sent separately from the SystemUserModel, which carries only the
            // user name and password.
            Response response = await loginServices.LoginSystemUser(EventCode, systemUser);
            if (response != null)
            {
                if (response.Code == 1)
                {
                    // Settings.EventId takes the code the user typed, while the event's display
                    // name comes from response.Message.
                    Settings.EventId = EventCode;
                    Settings.EventName = response.Message;
                    Settings.Evlano = response.Evlano;
                    Settings.TakePhoto = response.TakePhoto;

                    // HabeasData arrives as a number; only 1 turns the setting on, and 0 or any
                    // other value turns it off.
                    if (response.HabeasData == 1)
                    {
                        Settings.Habeasdata = true;
                    }
                    else
                    {
                        Settings.Habeasdata = false;
                    }

                    Settings.SystemUser = User;

                    // Password and date are stored only when "remember" is checked; an unchecked
                    // login forgets any earlier stored password.
                    if (IsRemembered)
                    {
                        Settings.Password = Password;
                        Settings.IsRemembered = true;
                        // Date holds DateTime.Now as text in the current culture's default format.
                        Settings.Date = DateTime.Now.ToString();
                    }
                    else
                    {
                        // Settings.Date is left unchanged on this branch.
                        Settings.Password = string.Empty;
                        Settings.IsRemembered = false;
                    }
                    IsBusy = false;
                    // Assigning MainPage replaces the whole page stack, so the login page is not
                    // left underneath.
                    Application.Current.MainPage = new MasterPage();
                }
                else if (response.Code == 2)
                {
                    await dialogService.ShowMessage("Error", "Ocurrio un error intenta de nuevo");
                    IsBusy = false;
                    return;
                }
                else if (response.Code == 3)
                {
                    await dialogService.ShowMessage("Error", "Usuario o contraseña invalido");
                    IsBusy = false;
                    return;
                }
                else if (response.Code == 4)
                {
                    await dialogService.ShowMessage("Error", "El usuario no tine permisos para atender este evento, contacte el administrador");
                    IsBusy = false;
                    return;
                }
                else if (response.Code == 5)
                {
                    await dialogService.ShowMessage("Error", "El evento al cual esta tratando de ingresar no existe");
                    IsBusy = false;
                    return;
                }
            };
            // Reached after a successful code 1, when the response is null, or when its code falls
            // outside 1 to 5; in the last two cases no message is shown.
            IsBusy = false;
        }
        #endregion

        #region Properties

        public Command LoginCommand { get; private set; }

        public bool IsBusy
        {
            get => _isBusy;
            set { _isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        public string User
        {
            get => _user;
            set { _user = value; OnPropertyChanged("User"); }
        }

        public string Password
        {
            get => _password;
            set { _password = value; OnPropertyChanged("Password"); }
        }

        public string EventCode
        {
            get => _eventCode;
            set { _eventCode = value; OnPropertyChanged("EventCode"); }
        }

        public bool IsRemembered
        {
            get => _isRemembered;
            set { _isRemembered = value; OnPropertyChanged("IsRemembered"); }
        }
        #endregion
    }
}
