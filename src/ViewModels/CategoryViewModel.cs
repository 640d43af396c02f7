/*
 * Presents one node of the product category tree as a single list that mixes its subcategories and
 * products, and turns a tapped entry into navigation. A subcategory opens a freshly built page for
 * the child node, a product opens a cached detail page, and both then record an analytics event.
 */
using FenriRo.App.Api;
using Fenriro.App.Services;
using Fenriro.App.Views;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamvvm;

namespace Fenriro.App.ViewModels
{
    public class CategoryViewModel : ViewModelBase
    {
        public CategoryViewModel(CategoryTreeItem categoryTreeItem)
        {
            Category = categoryTreeItem.Category;
            Products = categoryTreeItem.Products;
            SubCategories = categoryTreeItem.SubCategories;

            // Subcategories are concatenated ahead of products, and Enumerable.OrderBy is a stable
            // sort, so entries with equal DisplayIndex keep that order. A missing DisplayIndex
            // counts as 0, so a subcategory at 2 and a product with none put the product first.
            var categories = SubCategories
                .Select(x => new CategoryViewModelItem(x));
            var products = Products
                .Select(x => new CategoryViewModelItem(x));
            var items = categories.Concat(products);
            Items = items
                .OrderBy(x => x.Information.DisplayIndex ?? 0)
                .ToList();
        }

        public List<CategoryViewModelItem> Items { get; private set; }

        public Category Category { get; private set; }

        public List<Product> Products { get; private set; }

        public List<CategoryTreeItem> SubCategories { get; private set; }

        /// <summary>
        /// Rebuilt on each read from the category's BannerUrl through ImageService.
        /// </summary>
        public string BannerUri => ImageService.GenerateUri(Category.Information.BannerUrl);

        public async Task HandleItemSelected(Page page, CategoryViewModelItem selectedItem)
        {
            // Dispatches on the runtime type of the wrapped Item. Any other type matches no case,
            // and nothing happens.
            switch (selectedItem.Item)
            {
                case CategoryTreeItem category:
                    {
                        var viewModel = new CategoryViewModel(category);
                        // Create new instance for breadcrumb
                        var newPage = Application.Current.GetPageAsNewInstance(viewModel) as Page;
                        await page.Navigation
                            .PushAsync(newPage);

                        // The event is tracked only after the push completes, so a navigation that
                        // throws logs nothing.
                        Analytics.TrackEvent("Category_opened", new Dictionary<string, string>() {
                            { "CategoryId", category.Category.CategoryId.ToString() },
                            { "CategoryName", category.Category.Information.Header }
                        });

                        break;
                    }
                case Product product:
                    {
                        var viewModel = new ProductDetailViewModel(product);
                        // Product pages come from the page cache with "products" as the extra
                        // argument, instead of being a new instance like category pages.
                        var cachedPage = Application.Current.GetPageFromCache(viewModel,
                            "products") as Page;

                        await page.Navigation
                            .PushAsync(cachedPage);

                        Analytics.TrackEvent("Product_opened", new Dictionary<string, string>() {
                            { "ProductId", product.ProductId.ToString() },
                            { "ProductName", product.Information.Header }
                        });

                        break;
                    }
            }
        }
    }
}
