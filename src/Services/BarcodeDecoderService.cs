using Fenriro.App.Services.BarcodeDecode;
using Fenriro.App.ViewModels;
using System.Linq;
using System.Threading.Tasks;

namespace Fenriro.App.Services
{
    public class BarcodeDecoderService
    {
        private readonly IBarcodeDecoder[] _decoders = { new ProductLinkDecoder() };

        /// <summary>
        /// The first decoder that accepts the code decodes it; null when none does.
        /// </summary>
        public Task<ProductDetailViewModel> DecodeProductCode(string code)
        {
            var decoder = _decoders.FirstOrDefault(d => d.CanDecodeToProduct(code));
            return decoder == null ? Task.FromResult<ProductDetailViewModel>(null) : decoder.DecodeToProduct(code);
        }
    }
}
