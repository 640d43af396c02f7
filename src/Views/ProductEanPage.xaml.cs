/*
 * Shows a product's EAN as an EAN-13 barcode image. When the page appears with a product detail
 * view model bound, the barcode is drawn on a worker thread into an Android bitmap. That bitmap is
 * wrapped as a PNG stream image source and assigned to EanImage on the main thread.
 */
namespace Fenriro.App.Views {
    using System.IO;
    using System.Threading.Tasks;
    using FenriRo.App.Api;
    using Fenriro.App.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamvvm;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductEanPage : ContentPage, IBasePage<ProductDetailViewModel> {
        
        public ProductEanPage() {
            this.InitializeComponent();
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            ProductDetailViewModel product = this.BindingContext as ProductDetailViewModel;
            // With no view model bound yet nothing is drawn; a later appearance after binding
            // draws the barcode.
            if (product == null) {
                return;
            }
            // Drawing runs on a worker thread and is not awaited, so the page shows before the
            // barcode is ready.
            _ = Task.Run(() => this.CreateEan(product.Product.Information));
        }
        
        private void CreateEan(ProductInformation productInformation)
        {
            var text = productInformation.Ean;
            var writer = new ZXing.Mobile.BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.EAN_13,
                Options = new ZXing.Common.EncodingOptions
                {
                    Width = 600,
                    Height = 300,
                    Margin = 1
                }
            };
       
            // A transparent background lets the page colour show behind the bars.
            writer.Renderer = new ZXing.Mobile.BitmapRenderer() {
                Background = Android.Graphics.Color.Transparent
            };
        
            var barcodeBitmap = writer.Write(text);
           
            ImageSource imageSource = ImageSource.FromStream(() =>
            {
                // The factory compresses the bitmap into a new stream each time it is called, so
                // no stream is shared between loads.
                var ms = new MemoryStream();
                barcodeBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ms);
                // The stream is rewound to the start; otherwise the reader would begin at the end
                // and read no data.
                ms.Seek(0, SeekOrigin.Begin);

                return ms;
            });

            // The control is updated only on the main thread, since this method runs on a worker.
            Device.BeginInvokeOnMainThread(() => EanImage.Source = imageSource);
        }
    }
}
