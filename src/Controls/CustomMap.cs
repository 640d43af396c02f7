using Xamarin.Forms.Maps;

namespace Fenriro.App.Controls
{
    /// <summary>
    /// The app's own map type, so that its renderer (CustomMapRenderer) can be registered for it.
    /// </summary>
    public class CustomMap : Map
    {
    }
}
