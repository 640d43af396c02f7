/*
 * Code-behind for a page tied to ImprintViewModel through the Xamvvm IBasePage interface; it only
 * loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fenriro.App.ViewModels;
using Xamvvm;

namespace Fenriro.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImprintPage : ContentPage, IBasePage<ImprintViewModel>
	{
		public ImprintPage()
		{
			InitializeComponent();
		}
	}
}
