/*
 * Moves a carousel forward every seven seconds, going back to the first item after the last, and
 * sends list selections to the bound view model's category handler; it also gives the page's
 * navigation to any matching view model set as its binding context.
 */
using System;
using System.Linq;
using Fenriro.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenriro.App.Views {
	
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductsOverviewPage : ContentPage {
		
		public ProductsOverviewPage() {
			this.InitializeComponent();
			Device.StartTimer(TimeSpan.FromSeconds(7), CarouselTimerTick);
			this.BindingContextChanged += (object s, EventArgs e) => {
				ProductsOverviewViewModel context = this.BindingContext as ProductsOverviewViewModel;
				if(context!=null) context.Navigation = this.Navigation;
			};
		}
		
		private async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e) {
			// Clearing the selection after it is handled raises this event again with null;
			// returning here skips that.
			if(e.SelectedItem==null)  {
				return;
			}
			CategoryViewModelItem item = (CategoryViewModelItem)e.SelectedItem;
			await ((ProductsOverviewViewModel)this.BindingContext).CategoryViewModel.HandleItemSelected(this, item);
			((ListView)sender).SelectedItem = null;
		}
		
		private bool CarouselTimerTick() {
			if (!this.IsVisible || this.CarouselView.ItemsSource == null) {
				return true;
			}
			int max = this.CarouselView.ItemsSource.Cast<object>().Count();
			if (max == 0) {
				return true;
			}
			try {
				// With three items the position goes 0, 1, 2, then back to 0.
				if (this.CarouselView.Position < max - 1) {
					this.CarouselView.Position = this.CarouselView.Position + 1;
				}
				else {
					this.CarouselView.Position = 0;
				}
			}
			catch (Exception) {
			}
			// Every path returns true, so the timer keeps running even while the page is hidden.
			return true;
		}
	}
}
