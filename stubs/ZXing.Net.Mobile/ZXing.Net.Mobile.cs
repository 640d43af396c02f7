// Stand-in for ZXing.Net.Mobile (with its Forms and Android parts). The scanner page is the
// camera: it offers the camera's resolutions to the app's selector when it appears, and it
// raises each code that the Device's user holds up to it (Read). Barcodes are encoded for real
// through ZXing.Net into an Android bitmap.
using System;
using System.Collections.Generic;
using System.Linq;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Rendering;
using Xamarin.Forms;
using Bitmap = Android.Graphics.Bitmap;
using AColor = Android.Graphics.Color;

namespace ZXing.Mobile
{
    public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);

    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class MobileBarcodeScanningOptions
    {
        public bool? AutoRotate { get; set; }

        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }
    }

    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
    }

    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public AColor Foreground { get; set; } = AColor.Black;

        public AColor Background { get; set; } = AColor.White;

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => this.Render(matrix, format, content, null);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var pixels = new int[matrix.Width * matrix.Height];
            for (var y = 0; y < matrix.Height; y++)
                for (var x = 0; x < matrix.Width; x++)
                    pixels[y * matrix.Width + x] = (matrix[x, y] ? this.Foreground : this.Background).ToArgb();
            var bitmap = Bitmap.CreateBitmap(matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
            bitmap.SetPixels(pixels, 0, matrix.Width, 0, 0, matrix.Width, matrix.Height);
            return bitmap;
        }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        private static readonly List<CameraResolution> CameraResolutions = new List<CameraResolution>
        {
            new CameraResolution { Width = 640, Height = 480 },
            new CameraResolution { Width = 1280, Height = 720 },
            new CameraResolution { Width = 1920, Height = 1080 }
        };

        private readonly MobileBarcodeScanningOptions _options;
        private readonly Label _camera = new Label();

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            this._options = options ?? new MobileBarcodeScanningOptions();
            this.Content = new StackLayout { Children = { this._camera, customOverlay ?? new Label { Text = "Scanning" } } };
        }

        public event ScanResultDelegate OnScanResult;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The selector is offered a fixed list of three resolutions rather than those a device
            // camera reports.
            var resolution = this._options.CameraResolutionSelector?.Invoke(CameraResolutions.ToList()) ?? CameraResolutions[0];
            this._camera.Text = $"Kamera {resolution.Width}x{resolution.Height}";
        }

        /// <summary>
        /// What the camera reads: the text held up to it, as a code of the first format asked for.
        /// </summary>
        public void Read(string text)
        {
            var format = this._options.PossibleFormats.DefaultIfEmpty(BarcodeFormat.QR_CODE).First();
            this.OnScanResult?.Invoke(new Result(text, null, null, format));
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        /// <summary>
        /// Does nothing here, whereas the library passes the result on to its pending camera
        /// permission request.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
