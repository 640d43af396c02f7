/*
 * Wraps either a subcategory node or a product as one list entry. It exposes their shared display
 * information and the original object, and loads a thumbnail in the background from the image
 * cache.
 */
using FenriRo.App.Api;
using Fenriro.App.Repositories;
using Fenriro.App.Repositories.ImageCache;
using Fenriro.App.Services;
using System;
using Xamarin.Forms;
using Xamvvm;

namespace Fenriro.App.ViewModels
{
    public class CategoryViewModelItem : ViewModelBase
    {
        private ImageSource _imageSource;


        public CategoryViewModelItem(CategoryTreeItem item)
        {
            Information = item.Category.Information;
            // Kept as an untyped object so the selection handler can switch on its runtime type.
            Item = item;

            LoadImage(item.Category.Information.ImageUrl);
        }

        public CategoryViewModelItem(Product item)
        {
            Information = item.Information;
            Item = item;

            LoadImage(item.Information.ImageUrl);
        }

        public ProductInformation Information { get; }

        public object Item { get; }

        public ImageSource ImageSource
        {
            get => _imageSource;
            private set => SetProperty(ref _imageSource, value);
        }

        /// <summary>
        /// Started from the constructors without being awaited. ImageSource stays null for a blank
        /// URL; otherwise it is set later, raising change notification, once the cache returns a
        /// local file path for the generated URI.
        /// </summary>
        private async void LoadImage(string uri)
        {
            if(string.IsNullOrWhiteSpace(uri))
            {
                return;
            }

            // Caught here, since an exception leaving an async void method ends the app.
            try
            {
                var imageCache = await ServiceFactory.CatalogRepositoryService
                    .GetRepository<ImageCacheRepository>()
                    .GetCatalogItem();

                var imageUri = ImageService.GenerateUri(uri);
                var image = await imageCache.GetCachedImage(imageUri);
                ImageSource = ImageSource.FromFile(image);
            }
            catch (Exception e)
            {
                this.LogError(e, $"Error loading image {uri}");
            }
        }
    }
}
