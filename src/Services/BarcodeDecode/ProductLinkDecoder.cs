/*
 * Turns a scanned product link into a product detail view model. CanDecodeToProduct accepts only
 * an absolute https URI on one of the listed hosts, with a path starting /app and a non-empty code
 * parameter. DecodeToProduct then parses the query again and looks the product id up across the
 * whole category tree. It fills the view model with the code and the optional action, and shows
 * code actions instead of buy actions.
 */
using FenriRo.App.Api;
using Fenriro.App.Repositories;
using Fenriro.App.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace Fenriro.App.Services.BarcodeDecode
{
    /// <summary>
    /// Reads the product links that MainActivity opens:
    /// https://host/app?product=ProductId&amp;code=Ladecode[&amp;action=top-up URI, URL-encoded].
    /// </summary>
    internal class ProductLinkDecoder : IBarcodeDecoder
    {
        private static readonly string[] Hosts = { "freight-portal.example", "studio-site.example" };

        public bool CanDecodeToProduct(string code)
        {
            return Uri.TryCreate(code, UriKind.Absolute, out var uri)
                && uri.Scheme == Uri.UriSchemeHttps
                && Hosts.Contains(uri.Host)
                && uri.AbsolutePath.StartsWith("/app")
                && !string.IsNullOrEmpty(HttpUtility.ParseQueryString(uri.Query)["code"]);
        }

        /// <summary>
        /// A product id that the catalogue lacks gives a view model without a product.
        /// </summary>
        public async Task<ProductDetailViewModel> DecodeToProduct(string code)
        {
            var query = HttpUtility.ParseQueryString(new Uri(code).Query);
            var categoryTree = await ServiceFactory.CatalogRepositoryService
                .GetRepository<ProductsRepository>()
                .GetCatalogItem();
            // A missing or non-numeric product parameter, or an id that no category holds, leaves
            // product null; a null tree counts as empty. If an id occurs twice, the first match in
            // depth-first order wins.
            var product = long.TryParse(query["product"], out var productId)
                ? ProductsOf(categoryTree ?? new List<CategoryTreeItem>()).FirstOrDefault(p => p.ProductId == productId)
                : null;

            var viewModel = product == null ? new ProductDetailViewModel() : new ProductDetailViewModel(product);
            // ParseQueryString has already URL-decoded the values, so action holds the plain
            // top-up URI, or null when absent.
            viewModel.Ladecode = query["code"];
            viewModel.LadecodeAction = query["action"];
            viewModel.ShowLadecodeActions = true;
            viewModel.ShowBuyActions = false;
            return viewModel;
        }

        private static IEnumerable<Product> ProductsOf(IEnumerable<CategoryTreeItem> items)
        {
            // Each category's own products come before those of its subcategories, recursively at
            // any depth.
            return items.SelectMany(i => i.Products.Concat(ProductsOf(i.SubCategories)));
        }
    }
}
