/*
 * Declares a Label subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace ObreLia
{
    public class HtmlFormattedLabel : Label
    {
        public HtmlFormattedLabel() { }

    }
}
