/*
 * Builds a navigation stack whose root is a new introduction page for the QR scanner, with that
 * page's navigation bar hidden before it is pushed.
 */
using Fenriro.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace Fenriro.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrScannerNavigationPage : NavigationPage
    {
        public QrScannerNavigationPage()
        {
            InitializeComponent();

            var introductionPage = Application.Current
                .GetPageAsNewInstance<QrScannerIntroductionViewModel>() as Page;
            NavigationPage.SetHasNavigationBar(introductionPage, false);
            Navigation.PushAsync(introductionPage);
        }
    }
}
