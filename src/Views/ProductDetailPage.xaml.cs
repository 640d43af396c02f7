/*
 * Code-behind for a Xamarin.Forms page that Xamvvm pairs with ProductDetailViewModel; the
 * constructor only loads the XAML-compiled layout.
 */
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Fenriro.App.ViewModels;
using Xamvvm;

namespace Fenriro.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ContentPage, IBasePage<ProductDetailViewModel>
    {
        public ProductDetailPage()
        {
            // Builds the controls declared in XAML, so named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}
