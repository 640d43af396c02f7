/*
 * The points-of-sale catalogue is tracked by the PointsOfSale revision and fetched whole as the
 * list at the pointsofsale path.
 */
using FenriRo.App.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenriro.App.Repositories
{
    public class PosLocationRepository : ServerCatalogRepository<List<PointOfSale>>
    {
        protected override string CatalogName => "pointsofsale";

        public override long? GetRevision(RevisionDescription revisionDescription) => revisionDescription.PointsOfSale;

        protected override Task<List<PointOfSale>> FetchItem(ApiClient client) => client.GetPointsOfSale();
    }
}
