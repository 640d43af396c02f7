/*
 * Hosts the app's tabs and acts as the global navigation handler, switching tabs by fixed child
 * position: index 1 for products, index 2 for locations, and index 0 for the QR scanner, whose
 * view model receives scanned URLs.
 */
using Fenriro.App.Services;
using Fenriro.App.ViewModels;
using Fenriro.App.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace Fenriro.App
{
    public partial class MainPage : TabbedPage, IGlobalNavigationHandler
    {
        public MainPage()
        {
            // Registered before InitializeComponent, so the handler is already set while the tabs
            // are built.
            ServiceFactory.GlobalNavigationHandler = this;
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetIsSwipePagingEnabled(
                this.On<Xamarin.Forms.PlatformConfiguration.Android>(), false);
        }

        public Task SwitchToProducts()
        {
            CurrentPage = Children[1];
            return Task.CompletedTask;
        }

        public Task SwitchToLocations()
        { 
            CurrentPage = Children[2];
            return Task.CompletedTask;
        }

        /// <summary>
        /// Being async void, it catches every exception itself, such as a failed cast when the
        /// tab's root page or its binding context has another type, and only logs it.
        /// </summary>
        public async void OpenQrUrl(string url)
        {
            try
            {
                this.CurrentPage = this.Children[0];
                var page = (QrScannerIntroductionPage)this.Children[0].Navigation.NavigationStack.FirstOrDefault();
                var vm = (QrScannerIntroductionViewModel)page.BindingContext;
                await vm.OpenQrUrl(url);
            }
            catch(Exception e)
            {
                this.LogError(e, "OpenQrUrl unsuccessful");
            }
        }

    }

}
