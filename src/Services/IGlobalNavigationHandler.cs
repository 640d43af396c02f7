/*
 * App-wide navigation actions: switching to product or location views, and opening QR URLs.
 */
using System.Threading.Tasks;

namespace Fenriro.App.Services
{
    public interface IGlobalNavigationHandler
    {
        Task SwitchToProducts();
        Task SwitchToLocations();
        void OpenQrUrl(string url);
    }
}
