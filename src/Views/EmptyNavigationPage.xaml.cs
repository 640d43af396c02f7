/*
 * A NavigationPage defined in XAML that can start empty or with a given root page; both
 * constructors load the same XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenriro.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmptyNavigationPage : NavigationPage
	{
		public EmptyNavigationPage() : base()
		{
			InitializeComponent();
		}
		public EmptyNavigationPage(Page root) : base(root)
		{
			InitializeComponent();
		}
	}
}
