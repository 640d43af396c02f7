using FenriRo.App.Api;
using System;
using System.Threading.Tasks;
using Xamvvm;

namespace Fenriro.App.Services
{
    public class TelemetryService
    {
        /// <summary>
        /// Tells the backend which product was scanned; a failure is only logged.
        /// </summary>
        public async Task MessageCodeScanned(long productId)
        {
            try
            {
                await new ApiClient().PostScannedProduct(productId);
            }
            catch (Exception e)
            {
                this.LogError(e, $"Could not report scanned product {productId}");
            }
        }
    }
}
