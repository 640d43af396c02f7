using System.Collections.Generic;

namespace FenriRo.App.Api
{
    /// <summary>
    /// The server's revision of each catalogue; null where the server names none.
    /// </summary>
    public class RevisionDescription
    {
        public long? Products { get; set; }
        public long? Ads { get; set; }
        public long? PointsOfSale { get; set; }
        public long? Images { get; set; }
    }

    /// <summary>
    /// One category with its own products and its subcategories; the root category has id 0.
    /// </summary>
    public class CategoryTreeItem
    {
        public Category Category { get; set; }
        public List<Product> Products { get; set; } = new List<Product>();
        public List<CategoryTreeItem> SubCategories { get; set; } = new List<CategoryTreeItem>();
    }

    public class Category
    {
        public long CategoryId { get; set; }
        public ProductInformation Information { get; set; }
    }

    public class Product
    {
        public long ProductId { get; set; }
        public ProductInformation Information { get; set; }
    }

    /// <summary>
    /// What categories and products show; the image URLs are relative to the backend address.
    /// </summary>
    public class ProductInformation
    {
        public string Header { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string BannerUrl { get; set; }
        public string ImageBonUrl { get; set; }
        public string Ean { get; set; }
        public int? DisplayIndex { get; set; }
    }

    public class Ad
    {
        public string BannerUrl { get; set; }
    }

    public class PointOfSale
    {
        public string Title { get; set; }
        public string Address { get; set; }
        public double GpsLat { get; set; }
        public double GpsLon { get; set; }
    }
}
