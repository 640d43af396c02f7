/*
 * Catalog stores tracked by a long revision number, with initialization, cache refresh, a
 * revision-change event and a revision-lookup query; the generic form adds fetching an item of
 * type T.
 */
using System;
using System.Threading.Tasks;
using FenriRo.App.Api;

namespace Fenriro.App
{
    public interface ICatalogRepository
    {
        Task Initialize(long requestedRevision);
        Task RefreshCache();
        Task RefreshCacheIfNeeded(long requestedRevision);
        /// <summary>
        /// The nullable result allows a description to map to no revision.
        /// </summary>
        long? GetRevision(RevisionDescription revisionDescription);
        event EventHandler<NewRevisionEventArgs> NewRevision;
        bool NeedsRefresh(long requestedRevision);
        long CurrentRevision { get; }
    }

    /// <summary>
    /// The class constraint limits T to reference types.
    /// </summary>
    public interface ICatalogRepository<T> : ICatalogRepository where T:class
    {
        Task<T> GetCatalogItem();
    }
}
