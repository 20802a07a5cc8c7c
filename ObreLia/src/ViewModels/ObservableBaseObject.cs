using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ObreLia.ViewModels
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for the calling property by default.
    /// </summary>
    public class ObservableBaseObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
