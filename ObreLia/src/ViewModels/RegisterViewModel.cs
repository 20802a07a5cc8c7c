/*
 * Collects a new attendee's details for the current event, validates them, asks for confirmation
 * and registers the person through PersonServices. AddCommand runs AddPersonAsync. When
 * Settings.Habeasdata is on, it opens the signature page with a filled PersonModel; otherwise it
 * runs AddPersonSignatureCommand, which starts RegisterAsync. RegisterAsync checks connectivity,
 * may demand an ID photo through TakePhotoAsync (which hands the picture back in the file field)
 * and then posts the model. The point-of-sale list, the chosen point of sale and the kept photo
 * draw are static, so they carry over between instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ObreLia.Helper;
using ObreLia.Interfaces;
using ObreLia.Models;
using ObreLia.Pages;
using ObreLia.Service;
using Xamarin.Forms;

namespace ObreLia.ViewModels
{
    public class RegisterViewModel : ObservableBaseObject
    {
        #region Services

        private DialogService dialogService;
        private CheckConnection checkConnection;

        #endregion
        #region Controls

        /// <summary>
        /// Static photo draw shared by every instance; 0 is the empty marker because RandomNumber
        /// never returns it.
        /// </summary>
        private static int keptRandomNumber = 0;
        /// <summary>
        /// Because this is static, the constructor sees whatever list was stored before it ran, and
        /// resets it to an empty list when the picker isn't used.
        /// </summary>
        private static List<PuntoDeVentaModel> _ListData = null;
        private bool _ShowEvlano = false;

        #endregion
        #region Attributes

        /// <summary>
        /// Set by TakePhotoAsync and read by RegisterAsync after the await; null means the user
        /// gave no photo.
        /// </summary>
        private MediaFile file;
        private ImageSource imageSource;
        private bool Busy;

        private string _Identification;
        private string _Names;
        private string _DocumentType;
        private string _PersonalAddress;
        private string _Phone;
        private string _Surnames;
        private string _company; 
        private static string _PuntoDeVentaBinding;

        #endregion
        #region Properties
        public Command AddCommand { get; private set; }
        public Command AddPersonSignatureCommand { get; private set; }
        public static List<PuntoDeVentaModel> ListData
        {
            get => _ListData;
            set => _ListData = value;
        }
        public bool ShowEvlano
        {
            get => _ShowEvlano;
            set { _ShowEvlano = value;
                OnPropertyChanged();
            }
        }

       
        /// <summary>
        /// Not set in this class; whatever it holds, including null, is copied into the model on
        /// both registration paths.
        /// </summary>
        public byte[] Signature { get; set; }
        
        public ImageSource ImageSource
        {
            get => imageSource;
            set
            {
                imageSource = value;
                OnPropertyChanged();
            }
        }

        #endregion
        /// <summary>
        /// IdentificationHome prefills the identification field. The picker is shown only when
        /// Settings.Evlano is on and a non-empty list is already stored; otherwise the selection is
        /// reset to an empty string, so it is never null on that path.
        /// </summary>
        public RegisterViewModel(string IdentificationHome="")
        {           
            IsBusy = false;
            this.Identification = IdentificationHome;
            AddCommand = new Command(AddPersonAsync);
            AddPersonSignatureCommand = new Command(AddPersonSignature);           
            dialogService = new DialogService();
            checkConnection = new CheckConnection();
            if(Settings.Evlano && ListData!=null && ListData.Count > 0)
            {                
                ShowEvlano = true;
            }
            else
            {
                PuntoDeVentaBinding = "";
                ListData = new List<PuntoDeVentaModel>();
                ShowEvlano = false;
            }        
        }

        #region custom functions
        /// <summary>
        /// Ignores its argument and starts RegisterAsync without awaiting it.
        /// </summary>
        private void AddPersonSignature(object obj)
        {
            RegisterAsync();
        }
        /// <summary>
        /// Always returns a new, empty list.
        /// </summary>
        public List<String> GetdataList()
        {
            List<String> dataList = new List<string>();
            return dataList;
        }
        #endregion
        #region commands

        private async void AddPersonAsync(object obj)
        {         
            // Every field must be non-empty; a value made only of spaces still passes.
            if (!string.IsNullOrEmpty(Identification) &&
                !string.IsNullOrEmpty(Names) &&
                !string.IsNullOrEmpty(Surnames) &&
                !string.IsNullOrEmpty(Phone) &&
                !string.IsNullOrEmpty(PersonalAddress) &&
                !string.IsNullOrEmpty(Company) &&
                !string.IsNullOrEmpty(DocumentType)
                )
            {                
                //validacion si aplica punto de venta y si tiene elementos
                if (Settings.Evlano && ListData != null && ListData.Count > 0)
                {
                    
                    // When the picker has items, an empty or null selection stops here, before any
                    // confirmation.
                    if (string.IsNullOrEmpty(PuntoDeVentaBinding))
                    {
                        await dialogService.ShowMessage("Error", "Debe seleccionar un punto de venta valido en la lista");
                        return;
                    }
                }
                else
                {
                    // Without the picker, the selection is cleared, so the ToString call on it
                    // below cannot hit null.
                    PuntoDeVentaBinding = "";
                }
                // Names are upper-cased only for this prompt; the model gets them as typed.
                string message = $"Esta seguro de agregar a: {Environment.NewLine}{Environment.NewLine}" + $"CC: {Identification}{Environment.NewLine}" + $"Nombres: { Names.ToUpper() + " " + Surnames.ToUpper()}";
                if (await dialogService.ShowConfirm("Confirmación", message))
                {
                    // With Habeasdata on, the filled model goes to SignaturePadPage and this
                    // method ends there; otherwise registration runs at once with the current
                    // Signature.
                    if (Settings.Habeasdata)
                    {
                        PersonModel model = new PersonModel();
                        model.DocumentType = DocumentType;
                        model.Names = Names;
                        model.Surnames = Surnames;
                        model.Identification = Identification;
                        model.Company = Company;
                        model.Field3 = PuntoDeVentaBinding.ToString();
                        model.Phone = Phone;
                        model.PersonalEmail = PersonalAddress;
                        model.Signature = Signature;

                        await App.Navigator.PushAsync(new SignaturePadPage(model));
                    }
                    else
                    {
                        AddPersonSignatureCommand.Execute(null);
                    }
                }
            }
            else
            {
                await dialogService.ShowMessage("Error", "Debe llenar todos los campos");
            }
        }

        async void RegisterAsync()
        {
            Exception exceptionTakePhoto = null;
            IsBusy = true;
            var connection = await checkConnection.CheckConnectionStatus();

            if (connection.IsSuccess)
            {
                PersonServices personServices = new PersonServices();
                PersonModel model = new PersonModel();
                model.DocumentType = DocumentType;
                model.Names = Names;
                model.Surnames = Surnames;
                model.Company = Company;
                model.Field3 = PuntoDeVentaBinding.ToString();
                model.Identification = Identification;
                model.PersonalEmail = PersonalAddress;
                model.Phone = Phone;
                model.Signature = Signature;
                
                // Reuses a draw kept from a failed or permission-blocked attempt, so a retry gets
                // the same photo decision.
                int randomnumber = keptRandomNumber;
                if (keptRandomNumber == 0)
                {
                    randomnumber = RandomNumber();
                }              
                if (Settings.TakePhoto)
                {
                    // RandomNumber yields 1 to 9, so a fresh draw requires a photo for 2 of 9
                    // values (about 22%); a kept 5 always asks again.
                    if (randomnumber == 1 || randomnumber==5)
                    {
                        await dialogService.ShowMessage("Confirmación", $"Para continuar con el registro se necesita una foto de la cedula de: {Environment.NewLine}{model.Names}" +
                            $" {model.Surnames}");
                        try
                        {
                            await TakePhotoAsync();

                            if (file == null)
                            {                               
                                await dialogService.ShowMessage("Confirmación", "Registro cancelado");
                                // Cancelling replaces the root page with MasterPage, leaving this
                                // registration behind.
                                Application.Current.MainPage = new MasterPage();
                                return;
                            }

                            byte[] imageArray = SignaturePadPage.ReadFully(file.GetStream());
                            // The photo stream is turned into a byte array and passed to the
                            // platform IResize service, whose result is stored as PhotoID.
                            model.PhotoID = DependencyService.Get<IResize>().ResizeImage(imageArray, 0f, 0f);
                        }
                        catch (Exception ex)
                        {
                            // Any other exception is held only for the permission check below;
                            // registration then continues without PhotoID.
                            exceptionTakePhoto = ex;
                        }
                        if (exceptionTakePhoto != null)
                        {
                            // The permission error is recognised by its exact message text. On it,
                            // the draw is kept and the method stops, so a later attempt still asks
                            // for the photo.
                            if (exceptionTakePhoto.Message == "Camera permission(s) are required.")
                            {
                                await dialogService.ShowMessage("Error", "Debes dar permisos a la aplicacion para poder utilizar la camara, instala la aplicacion de nuevo y acepta el permiso");
                                IsBusy = false;
                                keptRandomNumber = randomnumber;
                                return;
                            }
                        }
                    }
                }            
                
                Response responseAdd = await personServices.AddPersonModel(Settings.EventId, model);
                // Code 1 is the only success value; AddPersonModel sets IsSuccess true for any
                // parsed reply, so IsSuccess can't be used here.
                if (responseAdd.Code==1)
                {                    
                    await dialogService.ShowMessage("Confirmación", "Asistente agregado correctamente");
                    IsBusy = false;
                    Settings.Identification = Identification;
                    keptRandomNumber = 0;
                    Application.Current.MainPage = new MasterPage();
                }
                else
                {
                    await dialogService.ShowMessage("Confirmación", "Ocurrio un error");
                    IsBusy = false;
                    // Keeping the draw means a retry of this failed add asks for a photo exactly
                    // when this attempt did.
                    keptRandomNumber = randomnumber;
                    return;
                }             
            }
            else
            {
                await dialogService.ShowMessage("Error", "No hay conexion a internet");
                IsBusy = false;
                return;
            }        
            // This line is reached only after a successful add; every other branch has already
            // returned.
            IsBusy = false;
        }
        #endregion
        #region attributes

        public bool IsBusy
        {
            get { return Busy; }
            set { Busy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Uses the camera when it is present and supports photos, otherwise the gallery picker.
        /// When no photo comes back, the user is asked whether to cancel: declining repeats the
        /// whole capture recursively, and confirming returns a marker string. Callers test only the
        /// file field.
        /// </summary>
        async Task<string> TakePhotoAsync()
        {
            await CrossMedia.Current.Initialize();
            if (CrossMedia.Current.IsCameraAvailable &&
                CrossMedia.Current.IsTakePhotoSupported)
            {
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "Sample",
                    Name = "test.jpg",
                    PhotoSize = PhotoSize.Small
                }
                );
            }
            else
            {
                file = await CrossMedia.Current.PickPhotoAsync();
            }

            if (file == null)
            {                
                string message = "Foto invalida, desea cancelar la inscripcion";

                if (!await dialogService.ShowConfirm("Confirmación", message))
                {
                    await TakePhotoAsync();
                    
                }
                
                else
                {                 
                    return "CANCELA";                    
                }
            }

            // FromStream calls the lambda each time the image is loaded, so it opens a new stream
            // from whatever file holds at that moment.
            ImageSource = ImageSource.FromStream(() =>
            {
                return file.GetStream();
            });

            return "";
        }

        public string Identification
        {
            get => _Identification;
            set 
            { 
                _Identification = value;
                OnPropertyChanged();
            }
        }

        public string Names
        {
            get => _Names;
            set 
            { 
                _Names = value;
                OnPropertyChanged();
            }
        }

        public string DocumentType
        {
            get => _DocumentType;
            set 
            { 
                _DocumentType = value;
                OnPropertyChanged();
            }
        }

        public string PersonalAddress
        {
            get => _PersonalAddress;
            set 
            { 
                _PersonalAddress = value;
                OnPropertyChanged();
            }
        }

        public string Phone
        {
            get => _Phone;
            set 
            { 
                _Phone = value;
                OnPropertyChanged();
            }
        }

        public string Surnames
        {
            get => _Surnames;
            set 
            { 
                _Surnames = value;
                OnPropertyChanged();
            }
        }

        public string Company
        {
            get => _company;
            set { _company = value;
                OnPropertyChanged();
            }
        }

        public static string PuntoDeVentaBinding
        {
            get => _PuntoDeVentaBinding;
            set => _PuntoDeVentaBinding = value;
        }

        #endregion

        #region methodts
        /// <summary>
        /// Next's upper bound is exclusive, so results run from 1 to 9 and never reach 0, the empty
        /// marker of keptRandomNumber; a new Random is created on each call.
        /// </summary>
        public int RandomNumber()
        {
            return new Random().Next(1, 10);
        }
        #endregion
    }
}
