/*
 * Holds one menu entry: its title, icon and target page name.
 */
namespace ObreLia.Models
{
    public class MenuModel
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public string PageName { get; set; }
    }
}
