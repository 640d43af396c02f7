/*
 * Drives a product's detail screen. It loads the product's banner and bon images from the image
 * cache, and exposes commands to jump to locations, open a page showing the quick code, copy the
 * Ladecode to the Android clipboard and open the LadecodeAction URI. The parameterless constructor
 * only wires the commands; the product constructor chains to it and then starts image loading, and
 * the quick code page shares this instance as its binding context.
 */
using FenriRo.App.Api;
using Fenriro.App.Droid;
using Fenriro.App.Repositories;
using Fenriro.App.Repositories.ImageCache;
using Fenriro.App.Services;
using Fenriro.App.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamvvm;

namespace Fenriro.App.ViewModels
{
    public class ProductDetailViewModel : ViewModelBase
    {
        private ImageSource _imageSource;
        private ImageSource _imageBonSource;

        public bool ShowBuyActions { get; set; } = true;

        public ProductDetailViewModel()
        {
            LocationsCommand = BaseCommand.FromTask(NavigateToLocations);
            QuickcodeCommand = BaseCommand.FromTask(Quickcode);
            CopyCommand = BaseCommand.FromTask(Copy);
            LoadCommand = BaseCommand.FromTask(Load);
        }

        public ProductDetailViewModel(Product product) : this()
        {
            Product = product;

            // Not awaited, so the constructor returns at once and the two image properties fill in
            // later.
            LoadImages();
        }

        private async Task LoadImages()
        {
            // The images load one after the other: the bon image request starts only after the
            // banner has been resolved.
            ImageSource = await LoadImage(Product.Information.BannerUrl);
            ImageBonSource = await LoadImage(Product.Information.ImageBonUrl);
        }
        
        public ICommand LocationsCommand { get; }

        public ICommand CopyCommand { get; }

        public ICommand LoadCommand { get; }

        public Product Product { get; set; }

        /// <summary>
        /// These plain auto-properties raise no change notification, and AufladenVisible is derived
        /// from LadecodeAction only when it is read.
        /// </summary>
        public string Ladecode { get; set; }

        public string LadecodeAction { get; set; }

        public bool ShowLadecodeActions { get; set; }

        public ImageSource ImageSource
        {
            get => _imageSource;
            private set => SetProperty(ref _imageSource, value);
        }

        public ImageSource ImageBonSource
        {
            get => _imageBonSource;
            private set => SetProperty(ref _imageBonSource, value);
        }

        public ICommand QuickcodeCommand { get; }

        public bool AufladenVisible => !string.IsNullOrWhiteSpace(LadecodeAction);

        private async Task Quickcode(object c)
        {
            // BindingContext is this instance, so the pushed page reads and changes the same
            // Ladecode state.
            var page = new ProductEanPage()
            {
                BindingContext = this
            };

            await this.PushPageAsync(page);
        }
                
        private async Task<ImageSource> LoadImage(string uri)
        {
            // A blank URL yields null, so the matching image binding shows nothing and the cache
            // is not touched.
            if (string.IsNullOrWhiteSpace(uri))
            {
                return null;
            }

            var imageCache = await ServiceFactory.CatalogRepositoryService
               .GetRepository<ImageCacheRepository>()
               .GetCatalogItem();

            var imageUri = ImageService.GenerateUri(uri);
            return ImageSource.FromFile(await imageCache.GetCachedImage(imageUri));
        }

        private async Task NavigateToLocations(object c)
        {
            await ServiceFactory.GlobalNavigationHandler.SwitchToLocations();
        }

        private Task Copy(object c)
        {
            CopyToClipboard(Ladecode);
            return Task.CompletedTask;
        }

        private Task Load(object c)
        {
            QrUriOpener.OpenUri(LadecodeAction);
            return Task.CompletedTask;
        }

        private void CopyToClipboard(string text)
        {
            MainActivity.AndroidClipboardManager.Text = text;
            Services.Message.LongAlert("Der Ladecode wurde in die Zwischenablage kopiert");
        }
    }
}
