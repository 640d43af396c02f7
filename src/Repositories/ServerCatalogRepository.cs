using FenriRo.App.Api;
using System;
using System.Threading.Tasks;

namespace Fenriro.App.Repositories
{
    /// <summary>
    /// A catalogue fetched from the backend together with the revision that the backend names for it.
    /// </summary>
    public abstract class ServerCatalogRepository<T> : CatalogRepositoryBase<T>
        where T : class
    {
        protected abstract Task<T> FetchItem(ApiClient client);

        protected override async Task<Tuple<CatalogMetadata, T>> FetchCatalog()
        {
            var client = new ApiClient();
            var revision = GetRevision(await client.GetRevisions())
                ?? throw new InvalidOperationException($"The server names no revision of {CatalogName}");
            var item = await FetchItem(client);
            return Tuple.Create(new CatalogMetadata(true) { Changed = DateTime.UtcNow, Revision = revision }, item);
        }
    }
}
