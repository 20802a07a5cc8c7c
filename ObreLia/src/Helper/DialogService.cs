using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObreLia.Helper
{
    /// <summary>
    /// Shows alerts on the current main page.
    /// </summary>
    public class DialogService
    {
        public async Task ShowMessage(string title, string message)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, "Aceptar");
        }

        public async Task<bool> ShowConfirm(string title, string message)
        {
            return await Application.Current.MainPage.DisplayAlert(title, message, "Si", "No");
        }
    }
}
