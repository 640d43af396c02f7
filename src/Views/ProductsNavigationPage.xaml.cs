#pragma warning disable 1591

namespace Fenriro.App.Views {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ProductsNavigationPage : global::Xamarin.Forms.NavigationPage {
        
        public ProductsNavigationPage() {
            this.InitializeComponent();
            this.AddRoot();
        }
        
        /// <summary>
        /// Pushed first so the navigation page has a root at once; the view model binds before
        /// LoadData, so what loads shows even when another part fails.
        /// </summary>
        public async System.Threading.Tasks.Task AddRoot() {
            try {
                ProductsOverviewPage root = new ProductsOverviewPage();
                await this.Navigation.PushAsync(root);
                Fenriro.App.ViewModels.ProductsOverviewViewModel viewModel = new Fenriro.App.ViewModels.ProductsOverviewViewModel();
                root.BindingContext = viewModel;
                await viewModel.LoadData();
            } catch (System.Exception e) {
                Xamvvm.XamvvmExtensions.LogError(this, e, "Error loading the products overview");
            }
        }
    }
}
