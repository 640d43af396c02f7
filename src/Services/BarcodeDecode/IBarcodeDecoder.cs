/*
 * Turns scanned code strings into product detail view models, with a separate check of whether a
 * code is decodable.
 */
using System.Threading.Tasks;
using FenriRo.App.Api;
using Fenriro.App.ViewModels;

namespace Fenriro.App.Services.BarcodeDecode
{
    internal interface IBarcodeDecoder
    {
        bool CanDecodeToProduct(string code);

        Task<ProductDetailViewModel> DecodeToProduct(string code);
    }
}
