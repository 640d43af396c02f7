/*
 * The products catalogue is the category tree under the Products revision, fetched from the
 * products path; ProductLinkDecoder searches it for scanned product ids.
 */
using FenriRo.App.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenriro.App.Repositories
{
    public class ProductsRepository : ServerCatalogRepository<List<CategoryTreeItem>>
    {
        protected override string CatalogName => "products";

        public override long? GetRevision(RevisionDescription revisionDescription) => revisionDescription.Products;

        protected override Task<List<CategoryTreeItem>> FetchItem(ApiClient client) => client.GetCategoryTree();
    }
}
