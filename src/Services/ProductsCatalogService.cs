using FenriRo.App.Api;
using Fenriro.App.Repositories;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamvvm;

namespace Fenriro.App.Services
{
    /// <summary>
    /// The product catalogue's tree, refreshed with every catalogue that is behind the server.
    /// </summary>
    public class ProductsCatalogService
    {
        private readonly CatalogRepositoryService _catalogRepositoryService;
        private readonly ProductsRepository _productsRepository;

        public ProductsCatalogService(CatalogRepositoryService catalogRepositoryService)
        {
            _catalogRepositoryService = catalogRepositoryService;
            _productsRepository = catalogRepositoryService.GetRepository<ProductsRepository>();
            _productsRepository.NewRevision += (sender, args) => Refreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the products catalogue gets a new revision.
        /// </summary>
        public event EventHandler Refreshed;

        public List<CategoryTreeItem> CategoryTree { get; private set; }

        /// <summary>
        /// Without an answer from the server the catalogues stay as they are.
        /// </summary>
        public async Task RefreshIfNeeded()
        {
            // Waits for the repositories' start, so a refresh does not run beside it.
            await _catalogRepositoryService.Initialized;
            try
            {
                var revisions = await new ApiClient().GetRevisions();
                foreach (var repository in _catalogRepositoryService.Repositories)
                    await repository.RefreshCacheIfNeeded(repository.GetRevision(revisions) ?? -1);
            }
            catch (Exception e)
            {
                this.LogError(e, "No revisions from the server; the catalogues are not refreshed");
            }

            CategoryTree = await _productsRepository.GetCatalogItem();
        }
    }
}
