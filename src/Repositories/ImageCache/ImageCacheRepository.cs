/*
 * For the images catalogue, a new revision from the server only resets the local image folder; the
 * returned ImageCacheItem then downloads images into it when they are asked for.
 */
using FenriRo.App.Api;
using Fenriro.App.Models;
using System.IO;
using System.Threading.Tasks;

namespace Fenriro.App.Repositories.ImageCache
{
    public class ImageCacheRepository : ServerCatalogRepository<ImageCacheItem>
    {
        protected override string CatalogName => "images";

        public override long? GetRevision(RevisionDescription revisionDescription) => revisionDescription.Images;

        /// <summary>
        /// A new images revision starts with an empty folder.
        /// </summary>
        protected override Task<ImageCacheItem> FetchItem(ApiClient client)
        {
            var folder = Path.Combine(BasePath, "images");
            // Deleting the old folder recursively drops every image of the earlier revision, so no
            // image survives a revision change.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            return Task.FromResult(new ImageCacheItem { Folder = folder });
        }
    }
}
