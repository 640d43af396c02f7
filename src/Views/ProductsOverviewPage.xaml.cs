namespace Fenriro.App.Views {
	
	
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class ProductsOverviewPage : global::Xamarin.Forms.ContentPage {
		
		public ProductsOverviewPage() {
			this.InitializeComponent();
			// The timer callback returns true on every path, so it repeats every seven seconds for
			// the life of the app process, not just while this page is shown.
			global::Xamarin.Forms.Device.StartTimer(global::System.TimeSpan.FromSeconds(7), CarouselTimerTick);
			this.BindingContextChanged += (object s, global::System.EventArgs e) => {
				global::Fenriro.App.ViewModels.ProductsOverviewViewModel context = (this.BindingContext as global::Fenriro.App.ViewModels.ProductsOverviewViewModel);
				if(context!=null) context.Navigation = this.Navigation;
			};
		}
		
		private async void ListView_OnItemSelected(object sender, global::Xamarin.Forms.SelectedItemChangedEventArgs e) {
			// Clearing SelectedItem below raises this event again with null, which returns here.
			if((e.SelectedItem==null))  {
				return;
			};
			global::Fenriro.App.ViewModels.CategoryViewModelItem item = ((global::Fenriro.App.ViewModels.CategoryViewModelItem)(e.SelectedItem));
			// Selection is cleared only after the awaited handler finishes.
			await ((global::Fenriro.App.ViewModels.ProductsOverviewViewModel)(this.BindingContext)).CategoryViewModel.HandleItemSelected(this, item);
			((global::Xamarin.Forms.ListView)(sender)).SelectedItem = null;
		}
		
		private bool CarouselTimerTick() {
			// Hidden or unbound carousel is skipped but the timer keeps running.
			if ((!this.IsVisible || (this.CarouselView.ItemsSource == null))) {
				return true;
			}
			int max = global::System.Linq.Enumerable.Count(global::System.Linq.Enumerable.Cast<object>(this.CarouselView.ItemsSource));
			if ((max == 0)) {
				return true;
			}
			try {
				// Advances one slide; from the last slide it wraps to the first, e.g. with 3 items
				// positions go 0,1,2,0.
				if ((this.CarouselView.Position < (max - 1))) {
					this.CarouselView.Position = (this.CarouselView.Position + 1);
				}
				else {
					this.CarouselView.Position = 0;
				}
			}
			catch (global::System.Exception ) {
			}
			return true;
		}
	}
}
