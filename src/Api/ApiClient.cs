/*
 * Wraps the backend's HTTP API. Each catalogue getter fetches JSON from a path under
 * Settings.ApiBaseUrl and deserializes it with Newtonsoft.Json. Images come back as raw bytes from
 * the URI given, and a scan is posted as a JSON body. All calls share one static HttpClient.
 */
using Fenriro.App.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace FenriRo.App.Api
{
    /// <summary>
    /// The app's backend: the catalogues and their revisions, and the scanned product ids, all
    /// under the backend address.
    /// </summary>
    public class ApiClient
    {
        private static readonly HttpClient Http = new HttpClient();

        public Task<RevisionDescription> GetRevisions() => this.Get<RevisionDescription>("revisions");

        public Task<List<CategoryTreeItem>> GetCategoryTree() => this.Get<List<CategoryTreeItem>>("products");

        public Task<List<Ad>> GetAds() => this.Get<List<Ad>>("ads");

        public Task<List<PointOfSale>> GetPointsOfSale() => this.Get<List<PointOfSale>>("pointsofsale");

        public Task<byte[]> GetImage(string uri) => Http.GetByteArrayAsync(uri);

        public async Task PostScannedProduct(long productId)
        {
            var content = new StringContent(JsonConvert.SerializeObject(new { ProductId = productId }), Encoding.UTF8, "application/json");
            // The relative path is resolved against the base: a base ending in /v1/ with the path
            // scans gives /v1/scans.
            var response = await Http.PostAsync(new Uri(new Uri(Settings.ApiBaseUrl), "scans"), content);
            // A non-success status throws HttpRequestException, so the caller sees a rejected scan
            // as an exception.
            response.EnsureSuccessStatusCode();
        }

        private async Task<T> Get<T>(string path)
        {
            var json = await Http.GetStringAsync(new Uri(new Uri(Settings.ApiBaseUrl), path));
            // A JSON null body gives null.
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
