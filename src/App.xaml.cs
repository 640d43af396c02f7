/*
 * Sets up the application: registers the product detail page with its view model in a Xamvvm
 * factory, installs that factory and a logger globally, shows MainPage, and starts App Center
 * analytics, crash and distribution reporting on start.
 */
using Fenriro.App.ViewModels;
using Fenriro.App.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace Fenriro.App
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            var factory = new XamvvmFormsFactory(this);
            factory.RegisterPage(() => new ProductDetailViewModel(), () => new ProductDetailPage());
            // Installed only after registration, so the factory handed to Xamvvm already knows the
            // product detail pairing.
            XamvvmCore.SetCurrentFactory(factory);

            XamvvmCore.Logger = new Droid.AndroidLogger();

            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            AppCenter.Start("ios={ios-app-secret};" +
                  "android={android-app-secret}",
                  typeof(Analytics), typeof(Crashes), typeof(Microsoft.AppCenter.Distribute.Distribute));


        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
