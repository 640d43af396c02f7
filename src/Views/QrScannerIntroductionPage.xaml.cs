/*
 * Code-behind for a Xamarin.Forms page tied to QrScannerIntroductionViewModel through Xamvvm's
 * IBasePage interface.
 */
using Fenriro.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace Fenriro.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrScannerIntroductionPage : ContentPage, IBasePage<QrScannerIntroductionViewModel>
    {
        public QrScannerIntroductionPage()
        {
            // Builds the page's controls from its XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
