/*
 * View model for the app's side menu. The constructor fills Menu with four entries and copies the
 * stored user name into CompleteNames. Assigning SelectedMenu, as a bound list selection would,
 * passes the entry's PageName to NavigatePage. NavigatePage replaces the main page for home or
 * logout, or pushes a page onto App.Navigator. Every bound property raises PropertyChanged so
 * views refresh.
 */
namespace ObreLia.ViewModels
{
    #region using
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Collections.ObjectModel;
    using Models;
    using Pages;
    using Xamarin.Forms;
    using Helper;
    #endregion

    public class MenuViewModel : INotifyPropertyChanged
    {
        #region Atributos y variables

        //Asuntos varios
        private DialogService dialogService;
        #endregion

        #region Bindings
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _Icon;
        public string Icon
        {
            get { return _Icon; }
            set
            {
                _Icon = value;
                OnPropertyChanged("Icon");
            }
        }

        private string _PageName;
        public string PageName
        {
            get { return _PageName; }
            set
            {
                _PageName = value;
                OnPropertyChanged("PageName");
            }
        }

        private string _completeNames;

        //Binding para mostrar el nombre del usuario en la barra lateral
        public string CompleteNames
        {
            get { return _completeNames; }
            set
            {
                _completeNames = value;
                OnPropertyChanged("CompleteNames");
            }
        }

        private string _personalEmail;
        //Binding para mostrar correo en la barra lateral
        public string PersonalEmail
        {
            get { return _personalEmail; }
            set
            {
                _personalEmail = value;
                OnPropertyChanged("PersonalEmail");
            }
        }

        MenuModel _SelectedMenu;
        /// <summary>
        /// Write-only property. Setting it to null, as when a selection is cleared, raises the
        /// change notification but skips navigation.
        /// </summary>
        public MenuModel SelectedMenu
        {
            set
            {
                _SelectedMenu = value;
                OnPropertyChanged("SelectedMenu");
                if (_SelectedMenu != null)
                {
                    NavigatePage(_SelectedMenu.PageName);
                }
            }
        }
        //Params PagName. Returns void. Se redirecciona a las páginas deseadas.
        private async void NavigatePage(string Navigate)
        {
            // Hides the side menu before the switch runs, so it closes even when the name matches
            // no case.
            App.Master.IsPresented = false;

            // Cases must match the PageName strings added in LoadMenu. No menu entry uses
            // "ProductsPage", and an unmatched name does nothing further.
            switch (Navigate)
            {
                case "Inicio":
                    // Assigning MainPage replaces the whole page tree, so any pushed pages are
                    // discarded rather than stacked.
                    Application.Current.MainPage = new MasterPage();
                    break;
                case "Cerrar":
                    // If the user declines, nothing changes and the current page stays shown.
                    var respuesta = await dialogService.ShowConfirm("Confirmación", "¿Esta seguro de cerrar sesion?");
                    if (respuesta)
                    {
                        // Clears the stored session values, including the user name LoadUser
                        // reads. IsRemembered is set false, Habeasdata is set true, and then the
                        // login page replaces the app's root.
                        Helper.Settings.EventId = string.Empty;
                        Helper.Settings.SystemUser = string.Empty;
                        Helper.Settings.Password = string.Empty;
                        Helper.Settings.IsRemembered = false;
                        Helper.Settings.Date = string.Empty;
                        Helper.Settings.Habeasdata = true;
                        Application.Current.MainPage = new LoginPage();
                    }

                    break;
                case "ProductDeliveryPage":
                    // A new page instance is pushed on each selection, so picking the same entry
                    // twice stacks two copies.
                    await App.Navigator.PushAsync(new ProductDeliveryPage());
                    break;
                case "ProductsPage":
                    await App.Navigator.PushAsync(new ProductsPage());
                    break;
                case "reporte":
                    await App.Navigator.PushAsync(new ReportsDataGridPage());
                    break;
                    
            }
        }

        public ObservableCollection<MenuModel> Menu { get; set; }
        #endregion

        #region Constructors
        public MenuViewModel()
        {
            // Menu must exist before LoadMenu adds to it.
            Menu = new ObservableCollection<MenuModel>();
            dialogService = new DialogService();
            LoadMenu();
            LoadUser();
        }
        #endregion
        //Params: no hay parametros. Returns: void. Se extrae la info del usuario de la memoria local.
        void LoadUser()
        {   
            // Reads SystemUser as stored, so after logout this would be an empty string.
            CompleteNames = Helper.Settings.SystemUser;
        }


        //Params: no hay parametros. Returns: void. Rutas navegación para menú lateral de la app. 
        void LoadMenu()
        {
            // Insertion order is display order. Each PageName is the key NavigatePage switches on.
            Menu.Add(new MenuModel
            {
                Icon = "home.png",
                Title = "Inicio",
                PageName = "Inicio"
            });

            Menu.Add(new MenuModel
            {
                Icon = "cube_send.png",
                Title = "Entrega de muestras",
                PageName = "ProductDeliveryPage"
            });


            Menu.Add(new MenuModel
            {
                Icon = "reporte.png",
                Title = "Reportes",
                PageName = "reporte"
            });

            Menu.Add(new MenuModel
            {
                Icon = "logout.png",
                Title = "Cerrar sesion",
                PageName = "Cerrar"
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns early when no view is subscribed. The setters pass their names explicitly, so
        /// CallerMemberName's default is not relied on.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string name = "")
        {
            if (PropertyChanged == null)
                return;
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
