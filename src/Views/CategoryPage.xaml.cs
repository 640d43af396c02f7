/*
 * Code-behind for a category list page that hands each tapped row, together with this page, to the
 * bound CategoryViewModel and then clears the selection.
 */
using Fenriro.App.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace Fenriro.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategoryPage : ContentPage, IBasePage<CategoryViewModel>
	{
		public CategoryPage ()
		{
			InitializeComponent ();
		}

        async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null afterwards raises this event again with a null item,
            // which returns here.
            if (e.SelectedItem == null)
                return;
            var item = (CategoryViewModelItem)e.SelectedItem;
            await ((CategoryViewModel)this.BindingContext).HandleItemSelected(this, item);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
