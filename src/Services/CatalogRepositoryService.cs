using FenriRo.App.Api;
using Fenriro.App.Repositories;
using Fenriro.App.Repositories.ImageCache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamvvm;

namespace Fenriro.App.Services
{
    /// <summary>
    /// Holds one repository per catalogue and starts them with the server's revisions, or with -1
    /// (cache first) when the server gives none.
    /// </summary>
    public class CatalogRepositoryService
    {
        private readonly Dictionary<Type, ICatalogRepository> _repositories = new ICatalogRepository[]
        {
            new AdsRepository(), new PosLocationRepository(), new ProductsRepository(), new ImageCacheRepository()
        }.ToDictionary(r => r.GetType());

        public CatalogRepositoryService()
        {
            Initialized = Task.Run(InitializeRepositories);
        }

        /// <summary>
        /// Completes when every repository has been initialized.
        /// </summary>
        public Task Initialized { get; }

        public IEnumerable<ICatalogRepository> Repositories => _repositories.Values;

        public T GetRepository<T>() where T : ICatalogRepository => (T)_repositories[typeof(T)];

        private async Task InitializeRepositories()
        {
            RevisionDescription revisions = null;
            try
            {
                revisions = await new ApiClient().GetRevisions();
            }
            catch (Exception e)
            {
                this.LogError(e, "No revisions from the server; the cached catalogues are used");
            }

            await Task.WhenAll(Repositories.Select(r => r.Initialize(revisions == null ? -1 : r.GetRevision(revisions) ?? -1)));
        }
    }
}
