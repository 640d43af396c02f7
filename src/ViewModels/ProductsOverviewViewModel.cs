/*
 * Feeds the main catalog screen with an ad banner carousel and the root category view. LoadData
 * fetches ads and products concurrently. After that, a new ads revision reloads both and a catalog
 * refresh reloads products. Each property is replaced whole through SetProperty, so bindings
 * update once per load.
 */
using FenriRo.App.Api;
using Fenriro.App.Repositories;
using Fenriro.App.Repositories.ImageCache;
using Fenriro.App.Services;
using Fenriro.App.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamvvm;

namespace Fenriro.App.ViewModels
{
    public class ProductsOverviewViewModel : ViewModelBase
    {
        CategoryViewModel _categoryViewModel;

        private bool _firstLoad = true;
        private List<string> _carouselItems = new List<string>();

        public ProductsOverviewViewModel()
        {
            ImprintCommand = BaseCommand.FromTask(OpenImprint);

            ServiceFactory.CatalogRepositoryService
                .GetRepository<AdsRepository>()
                .NewRevision += (sender, args) =>
                {
                    // Revisions that arrive before the first LoadAds call are ignored, so the
                    // initial load stays under LoadData's control.
                    if (!_firstLoad)
                    {
                        // The handler hops to the main thread and then starts the load on the
                        // thread pool through Task.Run.
                        Device.BeginInvokeOnMainThread(() => Task.Run(async () => await LoadData()));
                    }
                };

            ServiceFactory.ProductsCatalogService.Refreshed += (sender, args) =>
            {
                Device.BeginInvokeOnMainThread(() => Task.Run(async () => await LoadProducts()));
            };
        }

        public List<string> CarouselItems { get => _carouselItems; set => SetProperty(ref _carouselItems, value); }

        public CategoryViewModel CategoryViewModel { get => _categoryViewModel; set => SetProperty(ref _categoryViewModel, value); }

        public ICommand ImprintCommand { get; }

        public INavigation Navigation { get; set; }

        public Task LoadData()
        {
            return Task.WhenAll(new[] { LoadAds(), LoadProducts() });
        }

        private async Task LoadProducts()
        {
            await ServiceFactory.ProductsCatalogService.RefreshIfNeeded();

            // The root is the tree entry whose CategoryId is 0, and First throws if the tree has
            // none.
            var root = ServiceFactory.ProductsCatalogService.CategoryTree.First(x => x.Category.CategoryId == 0);
            CategoryViewModel = new CategoryViewModel(root);
        }

        private async Task LoadAds()
        {
            // Cleared before any await, so a revision raised while this load is still running
            // already triggers a reload.
            _firstLoad = false;

            var repo = ServiceFactory.CatalogRepositoryService
                .GetRepository<AdsRepository>();

            var ads = await repo.GetCatalogItem();
            var imageCache = await ServiceFactory.CatalogRepositoryService
                .GetRepository<ImageCacheRepository>()
                .GetCatalogItem();

            var carouselItems = new List<string>();

            // Banners resolve one at a time, which keeps carousel order equal to ad order. The
            // list is assigned only once it is complete.
            foreach (var item in ads)
            {
                var bannerUri = ImageService.GenerateUri(item.BannerUrl);
                var bannerPath = await imageCache.GetCachedImage(bannerUri);

                carouselItems.Add(bannerPath);
            }

            CarouselItems = carouselItems;
        }

        private async Task OpenImprint(object c)
        {
            var page = (Page)Application.Current.GetPageFromCache(new ImprintViewModel());
            await Navigation.PushAsync(page);
        }
    }
}
