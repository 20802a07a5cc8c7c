// Stand-in for Syncfusion's SfBusyIndicator for Xamarin.Forms (not served): a plain View with
// the properties the pages set; the text screen shows its Title while it is visible.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes { MovieTimer }

    public class SfBusyIndicator : View
    {
        public AnimationTypes AnimationType { get; set; }

        public Color TextColor { get; set; }

        public string Title { get; set; }

        public double ViewBoxWidth { get; set; }

        public double ViewBoxHeight { get; set; }
    }
}
