/*
 * Backs the event report screen. On construction it copies the event name from Settings and loads
 * the event's report rows into ListReports. SendMailCommand asks the service to email the report
 * to the address held in Settings.SystemUser. IsBusy tracks each running request. IsEnabled is
 * turned off for an empty report and after a successful send, and back on after a failed one.
 */
using System;
using System.Runtime.CompilerServices;
using ObreLia.Helper;
using ObreLia.Models;
using ObreLia.Service;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace ObreLia.ViewModels
{
    public class ReportsDataGridViewModel : ObservableBaseObject
    {
        #region attributes
        #region booleans

        private bool _isBusy;
        private DialogService dialogService;
        private bool _IsEnabled;
        private string _eventName;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                _IsEnabled = value;
                OnPropertyChanged();
            }
        }

        public string EventName
        {
            get => _eventName;
            set 
            { 
                _eventName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Rows are added to this collection in place after the constructor returns, and it raises
        /// change events as each one arrives.
        /// </summary>
        public ObservableCollection<XYModel> ListReports { get; set; }

#endregion
        #endregion
        #region commands

        public Command SendMailCommand { get; private set; }
        #endregion
        #region constructor
        /// <summary>
        /// ListReports and dialogService are set before LoadReportsAsync starts, since it adds to
        /// the list and uses the dialog on failure. The load is not awaited, so the constructor
        /// returns before any rows arrive.
        /// </summary>
        public ReportsDataGridViewModel()
        {
            IsEnabled = true;
            ListReports = new ObservableCollection<XYModel>();
            dialogService = new DialogService();
            SendMailCommand = new Command(SendMailAsync);
            EventName = Settings.EventName;
            LoadReportsAsync();
        }
        #endregion
        #region method async
        private async void SendMailAsync(object obj) {
            IsBusy = true;
            IsEnabled = false;
            ReportServices reportServices = new ReportServices();
            Response response = await reportServices.SendReportEmail(Settings.EventId, Settings.SystemUser);
            // Codes 1 and 2 are the two results handled here, and SendReportEmail also uses code 2
            // for any exception. Success leaves IsEnabled false, while failure turns it back on
            // for a retry.
            if (response.Code==1)
            {
                await dialogService.ShowMessage("Confirmación","correo enviado correctamente a: "+ Settings.SystemUser);
                IsBusy = false;
                IsEnabled = false;
            }
            else if(response.Code==2){
                await dialogService.ShowMessage("Error", "Ocurrio un error intenta de nuevo");
                IsBusy = false;
                IsEnabled = true;
            }                      
        }

        private async void LoadReportsAsync() {
            try
            {
                IsBusy = true;
                ReportServices reportServices = new ReportServices();
                var list = await reportServices.GetProductPersonReportByEventId(Settings.EventId);
                // An empty report disables sending; a null one, like a failed load, shows the error.
                if (list!=null && list.Count==0)
                {
                    IsEnabled = false;
                }
                foreach (var item in list)
                {
                    ListReports.Add(item);
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                // IsBusy is cleared before the await, so the busy state ends while the message
                // shows; IsEnabled is left as it was.
                IsBusy = false;
                await dialogService.ShowMessage("Error", "Ocurrio un error intenta de nuevo");
            }
        }

        #endregion
    }
}
