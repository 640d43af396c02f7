/*
 * Keeps one catalog object of type T in memory, backed by two JSON files in the personal folder
 * (content and metadata) and refreshed through a server fetch supplied by subclasses. Initialize
 * loads the metadata, fetches when the requested revision is newer or the app version changed, and
 * otherwise falls back to the cached file, then opens the gate that GetCatalogItem waits on.
 * RefreshCache writes both files, swaps in the new state and raises NewRevision. Its failures are
 * only logged, so callers keep whatever was loaded before.
 */
using FenriRo.App.Api;
using Fenriro.App.Helpers;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamvvm;

namespace Fenriro.App
{
    public abstract class CatalogRepositoryBase<T> : ICatalogRepository<T>
        where T: class
    {
        private T _catalogItem = null;
        /// <summary>
        /// Completed by the first Initialize run. GetCatalogItem callers wait on it until then, and
        /// later Initialize calls leave it as is.
        /// </summary>
        private readonly TaskCompletionSource<object> _initCompletionSource = new TaskCompletionSource<object>();
        private CatalogMetadata _metadata = null;
        protected abstract string CatalogName { get; }
        protected virtual string BasePath { get; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);

        /// <summary>
        /// Stays -1 until a cache load with metadata or a successful fetch sets it.
        /// </summary>
        public long CurrentRevision { get; private set; } = -1;

        public event EventHandler<NewRevisionEventArgs> NewRevision;
        protected virtual string CachePath => Path.Combine(BasePath, $"catalog_{CatalogName}_cached.json");
        protected virtual string MetadataPath => Path.Combine(BasePath, $"catalog_{CatalogName}_metadata.json");
        public abstract long? GetRevision(RevisionDescription revisionDescription);
        public Task Initialize(long requestedRevision)
        {
            return Task.Run(async () =>
            {
                // Read from disk only once. Later calls reuse the in-memory metadata, including
                // metadata set by RefreshCache.
                if (_metadata == null)
                {
                    this._metadata = await Load<CatalogMetadata>(MetadataPath);
                }

                
                this.LogInfo($"Initialized {CatalogName}  (local revision {_metadata?.Revision}, remoteRevision {requestedRevision})");

                if (NeedsRefresh(requestedRevision))
                {
                    await RefreshCache();
                }

                // Also reached when that refresh failed, so the cached catalog is used meanwhile.
                if (this._catalogItem == null)
                {
                    this._catalogItem = await Load<T>(CachePath);
                    this.CurrentRevision = _metadata?.Revision ?? -1;
                    this.LogInfo($"Initialized {CatalogName} from cache with revision {CurrentRevision}");
                    // A missing or unreadable cache file forces a server fetch even when the
                    // metadata looked current; after a failed refresh it is not fetched twice.
                    if (this._catalogItem == null && !NeedsRefresh(requestedRevision))
                        await RefreshCache();
                }


                // The guard keeps a second Initialize from throwing, since SetResult may be called
                // only once.
                if (!_initCompletionSource.Task.IsCompleted)
                {
                    _initCompletionSource.SetResult(null);
                }
            });
        }

        protected abstract Task<Tuple<CatalogMetadata,T>> FetchCatalog();

        protected class CatalogMetadata
        {
            /// <summary>
            /// Stamping the running app version lets NeedsRefresh spot metadata written by a
            /// different app version.
            /// </summary>
            public CatalogMetadata(bool setCurrentAppVersion = true)
            {
                if (setCurrentAppVersion)
                    this.AppVersion = VersionHelper.Version;
            }

            public CatalogMetadata() : this(true)
            {
            }
            
            public DateTime Changed { get; set; }
            public long Revision { get; set; }
            public string AppVersion { get; set; }
        }

        public async Task RefreshCache()
        {
            try
            {
                // Both files are saved before the in-memory swap. If the fetch or either write
                // throws, the catalog, metadata and CurrentRevision in memory stay as they were
                // and no event fires.
                var (metadata, catalogItem) = await this.FetchCatalog();

                await Save(CachePath, catalogItem);
                await Save(MetadataPath, metadata);

                this._catalogItem = catalogItem;
                this._metadata = metadata;
                this.LogInfo($"Refreshed {CatalogName} from server (old revision {CurrentRevision}, new revision {metadata.Revision})");

                // For example, a first fetch with no cache reports old revision -1 and the fetched
                // revision, say 12.
                var oldRevision = this.CurrentRevision;
                CurrentRevision = metadata.Revision;
                OnNewRevision(oldRevision, CurrentRevision);
            }
            catch (Exception e)
            {
                // Any exception, from the fetch or from a file write, is logged and swallowed, so
                // the returned task succeeds even when nothing changed.
                this.LogError(e, $"Error loading Catalog '{CatalogName}'");
            }
        }



        private void OnNewRevision(long oldRevision, long currentRevision)
        {
            this.NewRevision?.Invoke(this, new NewRevisionEventArgs(oldRevision, currentRevision));
        }

        public Task RefreshCacheIfNeeded(long requestedRevision)
        {
            if (!this.NeedsRefresh(requestedRevision))
                return Task.CompletedTask;

            return RefreshCache();
        }

        public bool NeedsRefresh(long requestedRevision)
        {
            // True only for a non-negative request when the metadata is missing, older than the
            // request, or from another app version. For example, local revision 5 with request 7
            // gives true, request 5 gives false, and a request of -1 always gives false.
            return

                (requestedRevision >= 0 &&
                    (this._metadata == null || this._metadata.Revision < requestedRevision || _metadata.AppVersion != VersionHelper.Version));
        }

        /// <summary>
        /// Waits for the first Initialize to finish, then returns the catalog, which is null if
        /// neither the cache nor the server produced one.
        /// </summary>
        public async Task<T> GetCatalogItem()
        {
            await _initCompletionSource.Task;
            return _catalogItem;
        }



        private Task Save<T1>(string path, T1 item)
        {
            return Task.Run(() =>
            {
                var serializer = new JsonSerializer();
                using (var fileStream = new StreamWriter(path))
                using (JsonWriter writer = new JsonTextWriter(fileStream))
                    serializer.Serialize(writer, item);
            });
        }

        /// <summary>
        /// Returns null instead of throwing on a missing or unreadable file, which Initialize
        /// treats as having no cached data.
        /// </summary>
        private Task<T1> Load<T1>(string path)
            where T1 : class

        {
            return Task.Run(() =>
            {
                try
                {
                    var serializer = new JsonSerializer();
                    using (var fileStream = new StreamReader(path))
                    using (JsonReader reader = new JsonTextReader(fileStream))
                        return serializer.Deserialize<T1>(reader);
                }
                catch (Exception e)
                {
                    this.LogError(e, $"Error loading JSON file {path}"); 
                    return null;
                }
            });
        }

    }

    public class NewRevisionEventArgs : EventArgs
    {

        public NewRevisionEventArgs(long oldRevision, long currentRevision)
        {
            OldRevision = oldRevision;
            CurrentRevision = currentRevision;
        }

        public long OldRevision { get; }
        public long CurrentRevision { get; }
    }


}
