/*
 * Holds the app's single service instances. The catalogue services are created lazily. The
 * ProductsCatalogService factory reads CatalogRepositoryService, so creating it first also creates
 * the repositories and starts their initialization.
 */
using System;

namespace Fenriro.App.Services
{
    /// <summary>
    /// The app's services, one instance each; the catalogue services are made on first use.
    /// </summary>
    public static class ServiceFactory
    {
        /// <summary>
        /// Lazy with this constructor is thread-safe, so concurrent first callers share one
        /// instance.
        /// </summary>
        private static readonly Lazy<CatalogRepositoryService> _catalogRepositoryService = new Lazy<CatalogRepositoryService>(() => new CatalogRepositoryService());
        private static readonly Lazy<ProductsCatalogService> _productsCatalogService = new Lazy<ProductsCatalogService>(() => new ProductsCatalogService(CatalogRepositoryService));

        /// <summary>
        /// Settable, and null until something assigns it.
        /// </summary>
        public static IGlobalNavigationHandler GlobalNavigationHandler { get; set; }

        public static CatalogRepositoryService CatalogRepositoryService => _catalogRepositoryService.Value;

        public static ProductsCatalogService ProductsCatalogService => _productsCatalogService.Value;

        public static BarcodeDecoderService BarcodeDecoderService { get; } = new BarcodeDecoderService();

        public static TelemetryService TelemetryService { get; } = new TelemetryService();
    }
}
