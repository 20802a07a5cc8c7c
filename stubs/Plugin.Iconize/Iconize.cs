// Stand-in for Xam.Plugin.Iconize and its FontAwesome modules (not served): keeps the modules
// the app registers; nothing renders icons here.
using System.Collections.Generic;

namespace Plugin.Iconize
{
    public interface IIconModule
    {
        string FontFamily { get; }
    }

    public sealed class Iconize
    {
        public static IList<IIconModule> Modules { get; } = new List<IIconModule>();

        public static Iconize With(IIconModule module)
        {
            Modules.Add(module);
            return new Iconize();
        }

        Iconize() { }
    }

    public static class IconizeExtensions
    {
        public static Iconize With(this Iconize iconize, IIconModule module) => Iconize.With(module);
    }
}

namespace Plugin.Iconize.Fonts
{
    public class FontAwesomeRegularModule : IIconModule { public string FontFamily => "FontAwesome5Free-Regular"; }

    public class FontAwesomeBrandsModule : IIconModule { public string FontFamily => "FontAwesome5Brands-Regular"; }

    public class FontAwesomeSolidModule : IIconModule { public string FontFamily => "FontAwesome5Free-Solid"; }
}
