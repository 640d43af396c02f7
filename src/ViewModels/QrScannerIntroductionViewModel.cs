/*
 * Drives the QR scanning intro screen, whose commands open a full-screen ZXing scanner or switch
 * to the products or locations sections. The scanner is pushed modally over the current page with
 * a header bar and a dark overlay that leaves a centred square clear. A scanned or externally
 * supplied code is decoded into a product view model, logged to analytics and telemetry, and the
 * cached product page is pushed; codes that decode to nothing are ignored.
 */
using Fenriro.App.Services;
using FenriRo.App.Api;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace Fenriro.App.ViewModels
{
	public class QrScannerIntroductionViewModel : ViewModelBase
	{
		#region Commands

		/// <summary>
		/// Each command wraps one async method below, and all three ignore the command parameter.
		/// </summary>
		public QrScannerIntroductionViewModel()
		{
			ScannerCommand = BaseCommand.FromTask(OpenScanner);
			ProductsCommand = BaseCommand.FromTask(NavigateToProducts);
			LocationsCommand = BaseCommand.FromTask(NavigateToLocations);
		}

		public BaseCommand LocationsCommand { get; }
		public BaseCommand ProductsCommand { get; }
		public BaseCommand ScannerCommand { get; }

		#endregion Commands

		#region Functions

		private async Task OpenScanner(object c)
		{
			// This width-to-height ratio is taken once per opening and captured by the resolution
			// selector below.
			var screenRatio = Application.Current.MainPage.Width / Application.Current.MainPage.Height;
			MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions
			{
				AutoRotate = false,
				PossibleFormats = new List<BarcodeFormat> { ZXing.BarcodeFormat.QR_CODE },
				CameraResolutionSelector = resolutions =>
				{
					// Camera resolutions are ranked by how close their ratio is to the screen's,
					// with ties going to the most pixels; for a 0.5625 screen, 1280x720 and
					// 1920x1080 both sit 1.21 away, so 1920x1080 is used.
					var preferredResolutions = resolutions
						.Select(res => new { ratio = (double)res.Width / res.Height, res = res });

					var useResolution = preferredResolutions
						.Select(x => new { ratio = x.ratio, res = x.res, distance = Math.Abs(x.ratio - screenRatio), pixels = x.res.Height * x.res.Width })
						.OrderBy(x => x.distance)
						.ThenByDescending(x => x.pixels)
						.First();

					return useResolution.res;
				}
			};
			// The back button, the toolbar item and the post-scan navigation all act on this
			// page's navigation.
			Page currentPage = this.GetCurrentPage() as Page;

			// Four dark bands frame a clear square of side Width/2; on a 400x800 layout the top
			// band covers 0–300, the bottom 500–800, and the side bands x 0–100 and 300–400,
			// leaving a 200x200 window.
			RelativeLayout relativeContent = new RelativeLayout();
			relativeContent.Children.Add(GetContentViewForText("Scannen Sie den Code von Ihrem Bon"),
				Constraint.Constant(0),
				Constraint.Constant(0),
				Constraint.RelativeToParent(p => p.Width),
				Constraint.RelativeToParent(p => p.Height / 2 - p.Width / 4));
			relativeContent.Children.Add(GetContentViewForText("Platzieren Sie den Code im Quadrat"),
				Constraint.Constant(0),
				Constraint.RelativeToParent(p => p.Height / 2 + p.Width / 4),
				Constraint.RelativeToParent(p => p.Width),
				Constraint.RelativeToParent(p => p.Height / 2 - p.Width / 4));
			relativeContent.Children.Add(GetContentViewForText(string.Empty),
				Constraint.Constant(0),
				Constraint.RelativeToParent(p => p.Height / 2 - p.Width / 4),
				Constraint.RelativeToParent(p => p.Width / 4),
				Constraint.RelativeToParent(p => p.Width / 2));
			relativeContent.Children.Add(GetContentViewForText(string.Empty),
				Constraint.RelativeToParent(p => p.Width / 4 * 3),
				Constraint.RelativeToParent(p => p.Height / 2 - p.Width / 4),
				Constraint.RelativeToParent(p => p.Width / 4),
				Constraint.RelativeToParent(p => p.Width / 2));

			StackLayout stackLayout = new StackLayout { Spacing = 0 };
			stackLayout.Children.Add(new StackLayout
			{
				HeightRequest = 40,
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = (Color)Application.Current.Resources["colorPrimary"],
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					new Label
					{
						Text="Code scannen",
						TextColor=(Color)Application.Current.Resources["colorPrimaryText"],
						HorizontalOptions=LayoutOptions.CenterAndExpand,
						VerticalOptions=LayoutOptions.Center
					},
					new Button
                    {
						Text="Zurück",
						HorizontalOptions=LayoutOptions.End,
						VerticalOptions=LayoutOptions.Center,
						Command = new Command(()=> { currentPage.Navigation.PopModalAsync(); })
					}
				}
			});
			stackLayout.Children.Add(relativeContent);

			// The header bar and overlay are handed to the scanner page as its overlay content.
			var scanPage = new ZXingScannerPage(options, stackLayout) { Title = "Code scannen" };
			scanPage.ToolbarItems.Add(new ToolbarItem
			{
				Text = "Abbrechen",
				Command = new Command(() =>
				{
					currentPage.Navigation.PopModalAsync();
				})
			});
			// This flag is 1 while a result is being handled, and the compare-exchange below lets
			// only one result through at a time, so results arriving during decoding are dropped.
			var scanSuccess = 0;

			// Subscribe to the OnScanResult event. This is the event that gets called when the scanner finds a barcode
			scanPage.OnScanResult += async (result) =>
			{
				if (Interlocked.CompareExchange(ref scanSuccess, 1, 0) == 1)
					return;

				var decodedProductVm = await ServiceFactory.BarcodeDecoderService.DecodeProductCode(result.Text);

				// If the code does not decode to a product, the flag is freed again, so a later scan
				// on this page is still read.
				if (decodedProductVm != null)
				{
					Analytics.TrackEvent("Barcode_scanned", new Dictionary<string, string> {
					{ "ProductId", decodedProductVm.Product?.ProductId.ToString() }, {"ProductName", decodedProductVm.Product?.Information.Header },
					{ "ExternalScanner", "false" },
                });
					// A missing product is reported to telemetry as id -1.
					ServiceFactory.TelemetryService.MessageCodeScanned(decodedProductVm.Product?.ProductId ?? -1);

					// Page changes are posted to the main thread, and the scanner closes without
					// animation before the product page is pushed onto the page that opened it.
					Device.BeginInvokeOnMainThread(async () =>
					{
						var page = this.GetPageFromCache(decodedProductVm, "qr") as Page;
						await scanPage.Navigation.PopModalAsync(false);
						await currentPage.Navigation.PushAsync(page, true);
					});
				}
				else
					Interlocked.Exchange(ref scanSuccess, 0);
			};

			// This returns once the scanner is shown, and results are handled by the event above.
			await currentPage.Navigation.PushModalAsync(scanPage);
		}

		/// <summary>
		/// Handles a code received from outside the in-app scanner and tags it as external in
		/// analytics; an undecodable code leaves navigation untouched.
		/// </summary>
		public async Task OpenQrUrl(string url)
		{
			var decodedProductVm = await ServiceFactory.BarcodeDecoderService.DecodeProductCode(url);
			if (decodedProductVm != null)
			{
				Analytics.TrackEvent("Barcode_scanned", new Dictionary<string, string> {
					{ "ProductId", decodedProductVm.Product?.ProductId.ToString() }, {"ProductName", decodedProductVm.Product?.Information.Header },
					{ "ExternalScanner", "true" },
				});
				ServiceFactory.TelemetryService.MessageCodeScanned(decodedProductVm.Product?.ProductId ?? -1);

				var page = this.GetPageFromCache(decodedProductVm, "qr-external") as Page;

				var currentPage = this.GetCurrentPage() as Page;
				// The stack is reset to its root first, so the product page is pushed directly
				// above it.
				await currentPage.Navigation.PopToRootAsync(false);
				await currentPage.Navigation.PushAsync(page, true);
			}
		}

		private async Task NavigateToProducts(object c)
		{
			await ServiceFactory.GlobalNavigationHandler.SwitchToProducts();
		}

		private async Task NavigateToLocations(object c)
		{
			await ServiceFactory.GlobalNavigationHandler.SwitchToLocations();
		}

		/// <summary>
		/// Builds a half-transparent dark panel with bold white centred text, and the side bands
		/// pass an empty string to get a plain panel.
		/// </summary>
		internal static View GetContentViewForText(string text)
		{
			// view to explain how to scan qr codes
			ContentView result = new ContentView
			{
				BackgroundColor = Color.FromRgba(20, 20, 20, 128),
				Content = new Label()
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Text = text,
					TextColor = Color.White,
					FontAttributes = FontAttributes.Bold,
					FontSize = 16,
				}
			};

			return result;
		}

		#endregion Functions
	}
}
