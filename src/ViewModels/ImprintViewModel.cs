/*
 * Backs the imprint screen. It shows the app version text and offers a command that pushes a page
 * displaying a bundled licences HTML file in a WebView.
 */
using Fenriro.App.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamvvm;

namespace Fenriro.App.ViewModels
{
    public class ImprintViewModel : ViewModelBase
    {
        private bool _browserVisible;

        public ICommand LicencesCommand { get; }

        public string Version { get; private set; }

        public ImprintViewModel()
        {
            LicencesCommand = BaseCommand.FromTask(OpenLicences);

            Version = $"Version {VersionHelper.Version}";
        }

        private async Task OpenLicences(object arg)
        {
            // Built in code on every run rather than cached, so each tap creates a new page.
            var licencesPage = new ContentPage()
            {
                Title = "Lizenzen",
                Content = new WebView()
                {
                    Source = "file:///android_asset/licences.html"
                }
            };

            await ((Page)this.GetCurrentPage()).Navigation.PushAsync(licencesPage);
        }
    }
}
