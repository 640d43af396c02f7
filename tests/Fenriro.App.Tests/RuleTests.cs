/*
 * Checks the rules beneath the jobs without driving the screen: decoding of scanned links through
 * ServiceFactory, the image cache items and repository, and how ImageEx sizes a known banner.
 * Downloads come from the shared fixture server. Each test instance gets a new image folder, so
 * file counts start at zero. Xamarin.Forms is initialised in the constructor, before any test
 * builds a view.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Fenriro.App.Controls;
using Fenriro.App.Models;
using Fenriro.App.Repositories.ImageCache;
using Fenriro.App.Services;
using Xamarin.Forms;
using Xunit;

namespace Fenriro.App.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: reading scanned codes, the image cache and image sizing.
    /// </summary>
    [Collection("App")]
    public class RuleTests
    {
        private readonly AppFixture _fixture;
        /// <summary>
        /// Each test gets a new folder because xUnit creates the class anew for every test.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("fenriro-images-").FullName;

        public RuleTests(AppFixture fixture)
        {
            this._fixture = fixture;
            Xamarin.Forms.Forms.Init(null, null);
        }

        [Theory]
        [InlineData("https://freight-portal.example/app?product=11&code=A1", 11, "A1", null)]
        [InlineData("https://studio-site.example/app/bon?code=B2&product=22&action=https%3A%2F%2Ftopup.example%2F%3Fc%3DB2", 22, "B2", "https://topup.example/?c=B2")]
        public async Task DecoderReadsTheLinksOfBothHosts(string code, long productId, string ladecode, string action)
        {
            var viewModel = await ServiceFactory.BarcodeDecoderService.DecodeProductCode(code);

            Assert.Equal(productId, viewModel.Product.ProductId);
            Assert.Equal(ladecode, viewModel.Ladecode);
            Assert.Equal(action, viewModel.LadecodeAction);
            Assert.True(viewModel.ShowLadecodeActions);
            Assert.False(viewModel.ShowBuyActions);
        }

        [Theory]
        [InlineData("https://other.example/app?product=11&code=A1")]
        [InlineData("https://freight-portal.example/shop?product=11&code=A1")]
        [InlineData("https://freight-portal.example/app?product=11")]
        [InlineData("http://freight-portal.example/app?product=11&code=A1")]
        [InlineData("Ladebon 1234")]
        public async Task DecoderRefusesOtherCodes(string code)
        {
            Assert.Null(await ServiceFactory.BarcodeDecoderService.DecodeProductCode(code));
        }

        [Fact]
        public async Task DecoderKeepsTheCodeOfAnUnknownProduct()
        {
            var viewModel = await ServiceFactory.BarcodeDecoderService.DecodeProductCode("https://freight-portal.example/app?product=999&code=C3");

            // An id with no product still gives a view model that keeps the code but hides the
            // load action.
            Assert.Null(viewModel.Product);
            Assert.Equal("C3", viewModel.Ladecode);
            Assert.False(viewModel.AufladenVisible);
        }

        [Fact]
        public async Task ImageCacheDownloadsEachUriOnce()
        {
            var uri = this._fixture.ApiBaseUrl + "images/bon.png";
            var cache = new ImageCacheItem { Folder = this._folder };

            // Two requests made at once for the same URI must share one path and one file.
            var paths = await Task.WhenAll(cache.GetCachedImage(uri), cache.GetCachedImage(uri));
            // Overwriting the file shows that a new cache item on the same folder reuses it and
            // does not download again.
            File.WriteAllText(paths[0], "kept");

            Assert.Equal(paths[0], paths[1]);
            Assert.Equal(paths[0], await new ImageCacheItem { Folder = this._folder }.GetCachedImage(uri));
            Assert.Equal("kept", File.ReadAllText(paths[0]));
            Assert.Single(Directory.GetFiles(this._folder));
        }

        [Fact]
        public async Task ImageCacheGivesNullForNoUriAndForAFailedDownload()
        {
            var cache = new ImageCacheItem { Folder = this._folder };

            Assert.Null(await cache.GetCachedImage(null));
            Assert.Null(await cache.GetCachedImage(this._fixture.ApiBaseUrl + "images/missing.png"));
            // Neither call may leave a file behind, not even a partly downloaded one.
            Assert.Empty(Directory.GetFiles(this._folder));
        }

        [Fact]
        public async Task NewImagesRevisionEmptiesTheImageFolder()
        {
            var repository = new TestImageCacheRepository(this._folder);
            await repository.Initialize(1);
            var image = await (await repository.GetCatalogItem()).GetCachedImage(this._fixture.ApiBaseUrl + "images/bon.png");
            Assert.True(File.Exists(image));

            // A higher revision deletes the cached images but keeps the folder itself.
            await repository.RefreshCacheIfNeeded(2);

            Assert.False(File.Exists(image));
            Assert.True(Directory.Exists(Path.GetDirectoryName(image)));
        }

        [Theory]
        [InlineData(AspectEx.Uniform, 120, double.PositiveInfinity, 120, 50)]
        [InlineData(AspectEx.Uniform, double.PositiveInfinity, 25, 60, 25)]
        [InlineData(AspectEx.Uniform, 120, 120, 120, 50)]
        [InlineData(AspectEx.Uniform, 480, 50, 480, 200)]
        [InlineData(AspectEx.Uniform, double.PositiveInfinity, double.PositiveInfinity, 240, 100)]
        [InlineData(AspectEx.None, 1000, 1000, 240, 100)]
        public void ImageExSizesTheImage(AspectEx aspect, double width, double height, double expectedWidth, double expectedHeight)
        {
            var image = new MeasuredImage { AspectEx = aspect };

            Assert.Equal(new Size(expectedWidth, expectedHeight), image.Request(width, height));
        }

        [Fact]
        public void ImageExMaximumSizesKeepTheRatio()
        {
            // The width limit of 60 binds first: 60 / 2.4 = 25, which stays below the height limit
            // of 100.
            var image = new MeasuredImage { MaximumWidthRequest = 60, MaximumHeightRequest = 100 };

            Assert.Equal(new Size(60, 25), image.Request(1000, 1000));
        }

        private class TestImageCacheRepository : ImageCacheRepository
        {
            public TestImageCacheRepository(string folder)
            {
                this.Folder = folder;
            }

            private string Folder { get; }

            /// <summary>
            /// Points the repository at the test's folder instead of its usual location.
            /// </summary>
            protected override string BasePath => this.Folder;
        }

        /// <summary>
        /// An ImageEx showing a 240x100 banner, measured as the platform measures it.
        /// </summary>
        private class MeasuredImage : ImageEx
        {
            public MeasuredImage()
            {
                this.Source = Path.Combine(AppFixture.ServerFolder, "data", "images", "banner-gutscheine.png");
                // Marks the element as set up by a platform, as a renderer would, so that
                // measuring it behaves as on a device.
                typeof(VisualElement).GetProperty("IsPlatformEnabled").SetValue(this, true);
            }

            /// <summary>
            /// Exposes the protected size request, with only its requested size.
            /// </summary>
            public Size Request(double widthConstraint, double heightConstraint) => this.OnSizeRequest(widthConstraint, heightConstraint).Request;
        }
    }
}
