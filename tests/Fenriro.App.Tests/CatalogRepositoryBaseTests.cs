/*
 * Tests the catalogue repository base class through a small subclass whose server fetch is a
 * swappable delegate and whose folder is a new temporary one. Cache writes the two files of the
 * disk cache directly, and Serve installs a fetch that counts its calls. The tests then check
 * which of these sources Initialize, RefreshCache and NeedsRefresh use, and how often NewRevision
 * is raised. xUnit builds a new instance for every test, so each test starts with an empty folder
 * and both counters at zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FenriRo.App.Api;
using Newtonsoft.Json;
using Xunit;

namespace Fenriro.App.Tests
{
    public class CatalogRepositoryBaseTests
    {
        /// <summary>
        /// A new instance per test means a new temporary folder, so no test sees another's cache
        /// files.
        /// </summary>
        private readonly TestRepository _repository = new TestRepository();
        private int _fetches;
        /// <summary>
        /// Counts NewRevision events; the tests expect exactly one after a successful fetch and
        /// none more after a failed one.
        /// </summary>
        private int _newRevisions;

        public CatalogRepositoryBaseTests()
        {
            this._repository.NewRevision += (sender, e) => this._newRevisions++;
        }

        /// <summary>
        /// Every call counts in _fetches and returns a new list with the same items, tagged with
        /// the given revision.
        /// </summary>
        private void Serve(long revision, params string[] items)
        {
            this._repository.Fetch = () =>
            {
                this._fetches++;
                return Task.FromResult(Tuple.Create(revision, new List<string>(items)));
            };
        }

        /// <summary>
        /// The file names carry the catalogue name "test" that TestRepository gives. The metadata
        /// holds the revision and the app version the cache was written with.
        /// </summary>
        private void Cache(long revision, string appVersion, params string[] items)
        {
            File.WriteAllText(Path.Combine(this._repository.Folder, "catalog_test_cached.json"), JsonConvert.SerializeObject(items));
            File.WriteAllText(Path.Combine(this._repository.Folder, "catalog_test_metadata.json"), JsonConvert.SerializeObject(new { Revision = revision, AppVersion = appVersion }));
        }

        [Fact]
        public async Task CurrentCacheIsUsedWithoutTheServerAndOnlyNewerRevisionsNeedRefresh()
        {
            this.Cache(5, VersionHelper.Version, "cached");
            // A fetch that throws proves that a cache of the requested revision is used without
            // asking the server.
            this._repository.Fetch = () => throw new InvalidOperationException("no server");

            await this._repository.Initialize(5);

            Assert.Equal(new[] { "cached" }, await this._repository.GetCatalogItem());
            Assert.Equal(5, this._repository.CurrentRevision);
            // Only a revision above the cached one needs a refresh: 5 against 5 does not, 6 does,
            // and -1, meaning no revision is known, does not.
            Assert.False(this._repository.NeedsRefresh(5));
            Assert.True(this._repository.NeedsRefresh(6));
            Assert.False(this._repository.NeedsRefresh(-1));
        }

        [Fact]
        public async Task NewerRevisionThatCannotBeFetchedLeavesTheCacheInUse()
        {
            this.Cache(5, VersionHelper.Version, "cached");
            // The fetch fails but still counts, so the test can show that exactly one attempt was
            // made.
            this._repository.Fetch = () => { this._fetches++; throw new InvalidOperationException("server down"); };

            await this._repository.Initialize(6);

            Assert.Equal(new[] { "cached" }, await this._repository.GetCatalogItem());
            Assert.Equal(5, this._repository.CurrentRevision);
            Assert.Equal(1, this._fetches);
        }

        [Fact]
        public async Task CacheOfAnotherAppVersionIsFetchedAnew()
        {
            // Any version other than VersionHelper.Version makes the cache stale, even though its
            // revision 5 equals the one requested.
            this.Cache(5, "0.0.0-other", "old");
            this.Serve(5, "new");

            await this._repository.Initialize(5);

            Assert.Equal(new[] { "new" }, await this._repository.GetCatalogItem());
            Assert.Equal(1, this._newRevisions);
        }

        [Fact]
        public async Task MissingCacheIsFetchedEvenWithoutARevision()
        {
            // Revision 3 comes from the fetch, not from the -1 passed to Initialize.
            this.Serve(3, "fetched");

            // With -1, NeedsRefresh says no, yet Initialize still fetches because there is nothing
            // on disk.
            Assert.False(this._repository.NeedsRefresh(-1));
            await this._repository.Initialize(-1);

            Assert.Equal(new[] { "fetched" }, await this._repository.GetCatalogItem());
            Assert.Equal(3, this._repository.CurrentRevision);
            Assert.Equal(1, this._fetches);
        }

        [Fact]
        public async Task FailedFetchKeepsTheCatalogueAndRaisesNoEvent()
        {
            this.Serve(1, "first");
            await this._repository.Initialize(1);
            this._repository.Fetch = () => throw new InvalidOperationException("server down");

            await this._repository.RefreshCache();

            Assert.Equal(new[] { "first" }, await this._repository.GetCatalogItem());
            Assert.Equal(1, this._repository.CurrentRevision);
            // The only event is the one from the first Initialize; the failed refresh adds none.
            Assert.Equal(1, this._newRevisions);
        }

        [Fact]
        public async Task InitializeTwiceCompletes()
        {
            this.Serve(1, "item");

            await this._repository.Initialize(1);
            // WaitAsync turns a hang on the second call into a timeout after 10 seconds instead of
            // a blocked test run.
            await this._repository.Initialize(2).WaitAsync(TimeSpan.FromSeconds(10));

            // The second call fetches again because revision 2 is above the cached 1, even though
            // Serve still answers with revision 1.
            Assert.Equal(2, this._fetches);
        }

        private class TestRepository : CatalogRepositoryBase<List<string>>
        {
            public string Folder { get; } = Directory.CreateTempSubdirectory("fenriro-catalog-").FullName;

            public Func<Task<Tuple<long, List<string>>>> Fetch { get; set; }

            protected override string BasePath => this.Folder;

            protected override string CatalogName => "test";

            /// <summary>
            /// Takes the products revision from the revision description.
            /// </summary>
            public override long? GetRevision(RevisionDescription revisionDescription) => revisionDescription.Products;

            protected override async Task<Tuple<CatalogMetadata, List<string>>> FetchCatalog()
            {
                var (revision, item) = await this.Fetch();
                return Tuple.Create(new CatalogMetadata(true) { Revision = revision }, item);
            }
        }
    }
}
