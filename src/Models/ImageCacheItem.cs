using FenriRo.App.Api;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xamvvm;

namespace Fenriro.App.Models
{
    /// <summary>
    /// The images catalogue: a folder that holds each image once it has been downloaded.
    /// </summary>
    public class ImageCacheItem
    {
        private readonly ConcurrentDictionary<string, Lazy<Task<string>>> _downloads = new ConcurrentDictionary<string, Lazy<Task<string>>>();

        public string Folder { get; set; }

        /// <summary>
        /// The local path of the image; null for a null URI or a failed download.
        /// </summary>
        public Task<string> GetCachedImage(string uri)
        {
            if (uri == null)
                return Task.FromResult<string>(null);
            // Lazy, so that two callers asking at once share one download.
            return _downloads.GetOrAdd(uri, u => new Lazy<Task<string>>(() => Download(u))).Value;
        }

        private async Task<string> Download(string uri)
        {
            var name = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(uri)));
            var path = Path.Combine(Folder, name + Path.GetExtension(new Uri(uri).AbsolutePath));
            if (File.Exists(path))
                return path;
            try
            {
                var image = await new ApiClient().GetImage(uri);
                // Written under another name first, so a half-written file is never taken as cached.
                File.WriteAllBytes(path + ".part", image);
                File.Move(path + ".part", path, true);
                return path;
            }
            catch (Exception e)
            {
                this.LogError(e, $"Error downloading image {uri}");
                _downloads.TryRemove(uri, out _);
                return null;
            }
        }
    }
}
