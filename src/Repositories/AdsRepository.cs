/*
 * The ads catalogue takes its revision from the Ads field of the server's revisions and its
 * content from the list at the ads path.
 */
using FenriRo.App.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenriro.App.Repositories
{
    public class AdsRepository : ServerCatalogRepository<List<Ad>>
    {
        protected override string CatalogName => "ads";

        public override long? GetRevision(RevisionDescription revisionDescription) => revisionDescription.Ads;

        protected override Task<List<Ad>> FetchItem(ApiClient client) => client.GetAds();
    }
}
