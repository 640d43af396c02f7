/*
 * End-to-end tests that launch the app on the Device and drive its text screen like a user, using
 * the Phone helpers and the waiting and tapping extensions. Every test in the App collection
 * shares one fixture server and the HOME folder it set, so the app's disk cache carries over
 * between these tests. Rows on the screen are found by their "[n]" numbers, and waits poll the
 * rendered text until it shows what is expected. One theory instead runs the Device as its own
 * process, with its own server and a changed copy of the data, so that the change reaches no other
 * test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Fenriro.App.Views;
using Fenriro.Device;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using ZXing;

namespace Fenriro.App.Tests
{
    /// <summary>
    /// One test a job, with the app launched as the Device launches it.
    /// </summary>
    [Collection("App")]
    public class JobTests
    {
        /// <summary>
        /// A link with product 12 and load code 9876-5432. Its URL-encoded action decodes to the
        /// address that CopyAndLoadUseTheScannedCode expects to be opened.
        /// </summary>
        private const string ScannedCode = "https://freight-portal.example/app?product=12&code=9876-5432&action=https%3A%2F%2Ftopup.example%2Fload%3Fc%3D9876";
        private readonly AppFixture _fixture;

        public JobTests(AppFixture fixture)
        {
            this._fixture = fixture;
        }

        /// <summary>
        /// Keeps only lines holding a single numbered item: a "[n] " start and no further "[". The
        /// tab bar "[1] Code scannen *  [2] Produkte  [3] Händler" has three brackets, so it is
        /// dropped.
        /// </summary>
        private static string Rows(string screen) => string.Join("\n", screen.Split('\n').Where(l => Regex.IsMatch(l, @"^\[\d+\] [^\[]*$")));

        [Fact]
        public void StartShowsThreeTabsAndTheScannerIntroduction()
        {
            var screen = Phone.Launch().WaitFor("Jetzt aufladen!");

            // The tab bar is the first line of the screen, and the star marks the selected tab.
            Assert.StartsWith("[1] Code scannen *  [2] Produkte  [3] Händler", screen);
            Assert.Contains("Image: Logo.png", screen);
        }

        [Fact]
        public void ProductsTabListsTheRootItemsInDisplayIndexOrder()
        {
            var phone = Phone.Launch();
            phone.TapOn("Produkte");

            var rows = Rows(phone.WaitFor("Nordnetz Ladebon 10 €"));

            // The pattern fixes the order of the four root rows, with any text allowed before and
            // after each name.
            Assert.Matches("Zahlungsmittel.*\n.*Talkfix Ladebon 20 €.*\n.*Gutscheinkarten.*\n.*Nordnetz Ladebon 10 €", rows);
            var cachedImage = "Image: " + Environment.GetEnvironmentVariable("HOME");
            // Images shown under the HOME folder come from the disk cache. Polling allows for
            // downloads that finish after the rows appear, until all four rows point there.
            AppFixture.Poll(() => Regex.Matches(phone.Render(), Regex.Escape(cachedImage)).Count == 4, "the rows' images from the cache");
        }

        /// <summary>
        /// The Device in a process of its own, with a fresh HOME and a server that lacks one part
        /// of the shipped data: the products tab still shows what the rest gives.
        /// </summary>
        [Theory]
        [InlineData("revisions.json", "{\"products\":1,\"ads\":1,\"pointsOfSale\":1}", "Nordnetz Ladebon 10 €")]
        [InlineData("products.json", null, "Carousel 1/3")]
        public void ProductsTabShowsWhatAServerWithAPartMissingGives(string file, string content, string shown)
        {
            // Copies every shipped file, subfolders included, into a new folder, then removes the
            // one file this case needs gone.
            var shipped = Path.Combine(AppFixture.ServerFolder, "data");
            var data = Directory.CreateTempSubdirectory("fenriro-data-").FullName;
            foreach (var source in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(source.Replace(shipped, data)));
                File.Copy(source, source.Replace(shipped, data));
            }
            File.Delete(Path.Combine(data, file));
            // With content, the file is replaced by a fixed revisions file; without it, the file
            // stays missing. The products.json case expects the ads carousel to show without the
            // products.
            if (content != null)
                File.WriteAllText(Path.Combine(data, file), content);

            // A separate server on its own free port serves the changed copy.
            var server = AppFixture.StartServer(data, out var apiBaseUrl);
            // The app gets its own HOME and API address through the process environment, not
            // through the variables the fixture set in this process.
            var device = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Device.dll")}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                Environment = { ["HOME"] = Directory.CreateTempSubdirectory("fenriro-home-").FullName, ["FENRIRO_API"] = apiBaseUrl }
            });
            var output = new StringBuilder();
            // Output arrives on another thread, so every read and write of the buffer takes the
            // same lock.
            device.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            device.BeginOutputReadLine();
            try
            {
                // Types the number that the tab bar gives Produkte.
                device.StandardInput.WriteLine("2");
                AppFixture.Poll(() =>
                {
                    // Fails at once with the output so far if the app has ended, instead of
                    // waiting out the full timeout.
                    lock (output)
                        Assert.False(device.HasExited, $"The app ended:\n{output}");
                    // An empty line redraws the screen.
                    device.StandardInput.WriteLine();
                    lock (output)
                        return output.ToString().Contains(shown);
                }, () => $"'{shown}' on the screen:\n{output}");
            }
            finally
            {
                // Runs even when a poll fails, so neither process outlives the test.
                device.Kill(true);
                server.Kill(true);
            }
        }

        [Fact]
        public void CategoryOpensItsPage()
        {
            var phone = Phone.Launch();
            phone.TapOn("Produkte");
            phone.TapOn("Gutscheinkarten");

            var screen = phone.WaitFor("Spielwelt Guthaben 25 €");

            Assert.Contains("==== Gutscheinkarten ====", screen);
            // The category banner is expected as the server's URL, not as a cached file path.
            Assert.Contains($"Image: {this._fixture.ApiBaseUrl}images/banner-gutscheine.png", screen);
            Assert.Matches("Streamly Gutschein 15 €\n.*Spielwelt Guthaben 25 €", Rows(screen));
        }

        [Fact]
        public void ProductOpensItsDetailAndBackReturns()
        {
            var phone = Phone.Launch();
            phone.TapOn("Produkte");
            phone.TapOn("Talkfix Ladebon 20 €");

            var screen = phone.WaitFor("Guthaben für Talkfix, sofort aufgeladen.");

            Assert.Contains("==== Talkfix Ladebon 20 € ====", screen);
            // A product opened from the list offers Quickcode and no copy action; a scanned
            // product shows the opposite.
            Assert.Contains("] Quickcode", screen);
            Assert.DoesNotContain("Kopieren", screen);
            phone.Back();
            phone.WaitFor("==== Produkte ====");
        }

        [Fact]
        public void CarouselGetsTheAdsBannersAsCachedFiles()
        {
            var phone = Phone.Launch();
            phone.TapOn("Produkte");

            var banner = Regex.Match(phone.WaitFor("Carousel 1/3: "), "Carousel 1/3: (.*)").Groups[1].Value.Trim();

            // Comparing bytes shows that the carousel's first banner is a cached copy of the
            // shipped ad file.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppFixture.ServerFolder, "data", "images", "ad-sommer.png")), File.ReadAllBytes(banner));
        }

        [Fact]
        public void ImprintShowsTheVersionAndTheLicences()
        {
            var phone = Phone.Launch();
            phone.TapOn("Produkte");
            // The toolbar's command is bound once the catalogue has loaded.
            phone.WaitFor("Nordnetz Ladebon 10 €");
            phone.TapOn("Impressum");
            phone.WaitFor("Version " + VersionHelper.Version);
            phone.TapOn("Lizenzen anzeigen");

            Assert.Contains("Xamarin.Forms: MIT License", phone.WaitFor("==== Lizenzen ===="));
        }

        [Fact]
        public void MapShowsThePinsButTheOneWithoutCoordinate()
        {
            var phone = Phone.Launch();
            phone.TapOn("Händler");

            var screen = phone.WaitFor("Pin: ");

            Assert.Contains("Map: 47.75/15.5", screen);
            // Four pins are expected, and the point of sale named "Trafik Neu" must not be among
            // them.
            Assert.Equal(4, Regex.Matches(screen, "Pin: ").Count);
            Assert.DoesNotContain("Trafik Neu", screen);
        }

        [Fact]
        public void IntroductionButtonsSwitchTabs()
        {
            var phone = Phone.Launch();
            // Each introduction button selects its tab, and the star in the tab bar confirms the
            // switch.
            phone.TapOn("Produkte entdecken");
            phone.WaitFor("[2] Produkte *");
            phone.TapOn("Code scannen");
            phone.TapOn("Händler finden");
            phone.WaitFor("[3] Händler *");
        }

        [Fact]
        public void ScannedCodeOpensTheProductWithItsCode()
        {
            var phone = Phone.Launch();
            phone.TapOn("Jetzt aufladen!");
            phone.WaitFor("Kamera 640x480");

            // The camera often sees another code first; it must not use the page's one scan up.
            Assert.True(phone.Scan("https://www.example.com/"));
            // Both scans must be accepted, and the second one decides the page that opens.
            Assert.True(phone.Scan(ScannedCode));

            var screen = phone.WaitFor("==== Talkfix Ladebon 20 € ====");
            Assert.Contains("9876-5432", screen);
            Assert.Contains("] Aufladen", screen);
            Assert.DoesNotContain("Quickcode", screen);
            // The server logs the scanned product id from the link, 12.
            AppFixture.Poll(() => this._fixture.ServerOutput.Contains("Scanned product id: 12"), "the scan on the server");
        }

        [Fact]
        public void CopyAndLoadUseTheScannedCode()
        {
            var phone = Phone.Launch();
            phone.TapOn("Jetzt aufladen!");
            phone.WaitFor("Kamera");
            phone.Scan(ScannedCode);

            phone.TapOn("Kopieren");
            var screen = phone.WaitFor("Toast: Der Ladecode wurde in die Zwischenablage kopiert");
            Assert.Contains("Clipboard: 9876-5432", screen);
            phone.TapOn("Aufladen");
            phone.WaitFor("Opened URI: https://topup.example/load?c=9876");
        }

        [Fact]
        public void QuickcodeShowsTheProductsEan13()
        {
            var phone = Phone.Launch();
            phone.TapOn("Produkte");
            phone.TapOn("Talkfix Ladebon 20 €");
            phone.TapOn("Quickcode");

            // The Quickcode image is a file the Device wrote, and its path is read from the
            // screen's image line.
            var path = Regex.Match(phone.WaitFor("fenriro-device-"), "Image: (.*fenriro-device-.*png)").Groups[1].Value;

            // The code is drawn on a transparent background; the page around it is white.
            using (var code = SKBitmap.Decode(path))
            using (var shown = new SKBitmap(code.Width + 100, code.Height, SKColorType.Bgra8888, SKAlphaType.Premul))
            using (var canvas = new SKCanvas(shown))
            {
                canvas.Clear(SKColors.White);
                canvas.DrawBitmap(code, 50, 0);
                var reader = new BarcodeReaderGeneric { Options = { PossibleFormats = new[] { BarcodeFormat.EAN_13 } } };
                var result = reader.Decode(new RGBLuminanceSource(shown.Bytes, shown.Width, shown.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
                // The null-conditional makes a failed decode show up as a failed assertion rather
                // than an exception.
                Assert.Equal("9123456000125", result?.Text);
            }
        }

        [Fact]
        public void AppLinkOpensTheProductOnTheScannerTab()
        {
            var phone = Phone.Launch("https://studio-site.example/app?product=31&code=1111-2222");

            var screen = phone.WaitFor("==== Paynova Prepaid 50 € ====");

            Assert.StartsWith("[1] Code scannen *", screen);
            Assert.Contains("1111-2222", screen);
            // The scanner tab's stack must hold the introduction page with the product page on top
            // of it, exactly two pages.
            var stack = ((TabbedPage)phone.Application.MainPage).Children[0].Navigation.NavigationStack;
            Assert.IsType<QrScannerIntroductionPage>(stack[0]);
            Assert.Equal(2, stack.Count);
        }
    }
}
