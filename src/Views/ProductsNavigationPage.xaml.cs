namespace Fenriro.App.Views {
    using System;
    using System.Threading.Tasks;
    using Fenriro.App.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamvvm;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsNavigationPage : NavigationPage {
        
        public ProductsNavigationPage() {
            this.InitializeComponent();
            this.AddRoot();
        }
        
        /// <summary>
        /// Pushed first so the navigation page has a root at once; the view model binds before
        /// LoadData, so what loads shows even when another part fails.
        /// </summary>
        public async Task AddRoot() {
            try {
                ProductsOverviewPage root = new ProductsOverviewPage();
                await this.Navigation.PushAsync(root);
                ProductsOverviewViewModel viewModel = new ProductsOverviewViewModel();
                root.BindingContext = viewModel;
                await viewModel.LoadData();
            } catch (Exception e) {
                this.LogError(e, "Error loading the products overview");
            }
        }
    }
}
