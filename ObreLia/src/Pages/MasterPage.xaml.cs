using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObreLia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : MasterDetailPage
    {
        public MasterPage()
        {
            InitializeComponent();
            App.Master = this;
            App.Navigator = Navigator;
        }
    }
}
