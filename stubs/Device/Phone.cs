// Stand-in for the Android device: it launches the app's MainLauncher activity and is the phone's
// screen and touch. The screen is drawn as text: the tab row, then the top page's title, toolbar
// items and content; whatever can be tapped is numbered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Application = Xamarin.Forms.Application;
using Android.Content;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using ZXing.Net.Mobile.Forms;

namespace Fenriro.Device
{
    public class Phone
    {
        private const string AssetPrefix = "file:///android_asset/";
        private readonly List<Action> _taps = new List<Action>();
        private readonly Dictionary<StreamImageSource, string> _savedImages = new Dictionary<StreamImageSource, string>();

        private Phone(Application application)
        {
            this.Application = application;
        }

        public Application Application { get; }

        /// <summary>
        /// Starts the activity marked MainLauncher, as Android does: with a view intent whose data
        /// is the link, or a main one without a link.
        /// </summary>
        public static Phone Launch(string link = null)
        {
            var activityType = typeof(Fenriro.App.Droid.MainActivity).Assembly.GetTypes()
                .Single(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = link == null ? new Intent(Intent.ActionMain) : new Intent(Intent.ActionView, link);
            activity.PerformCreate(null);

            var application = DeviceScreen.Application;
            // Appearing is raised here on each modal push and on each push inside a tab's
            // NavigationPage, but nothing here raises Disappearing. On Android, Forms also raises
            // Disappearing on a page that is covered or popped.
            application.ModalPushed += (sender, e) => e.Modal.SendAppearing();
            foreach (var navigationPage in ((TabbedPage)application.MainPage).Children.OfType<NavigationPage>())
                navigationPage.Pushed += (sender, e) => e.Page.SendAppearing();
            // A portrait phone screen.
            application.MainPage.Layout(new Rectangle(0, 0, 360, 640));
            application.MainPage.SendAppearing();
            return new Phone(application);
        }

        private Page TopPage
        {
            get
            {
                var page = this.Application.MainPage.Navigation.ModalStack.LastOrDefault()
                    ?? (this.Application.MainPage as TabbedPage)?.CurrentPage
                    ?? this.Application.MainPage;
                while (page is NavigationPage navigationPage)
                    page = navigationPage.CurrentPage;
                return page;
            }
        }

        public string Render()
        {
            this._taps.Clear();
            var lines = new List<string>();
            if (this.Application.MainPage is TabbedPage tabbedPage)
                lines.Add(string.Join("  ", tabbedPage.Children.Select(tab =>
                    $"[{this.Tappable(() => tabbedPage.CurrentPage = tab)}] {tab.Title}{(tab == tabbedPage.CurrentPage ? " *" : "")}")));
            var page = this.TopPage;
            lines.Add($"==== {page.Title} ====");
            foreach (var item in page.ToolbarItems)
                lines.Add($"[{this.Tappable(() => ((IMenuItemController)item).Activate())}] {item.Text} (toolbar)");
            this.Draw(page, lines);
            lines.Add(new string('-', 40));
            while (DeviceScreen.Notices.TryDequeue(out var notice))
                lines.Add(notice);
            return string.Join(Environment.NewLine, lines);
        }

        public bool Tap(int number)
        {
            if (number < 1 || number > this._taps.Count)
                return false;
            this._taps[number - 1]();
            return true;
        }

        /// <summary>
        /// Android's back key: closes the top modal page, else pops the current tab's page.
        /// </summary>
        public void Back()
        {
            // With no modal page and only the tab's root page left, this does nothing, whereas
            // Android's back key would then finish the activity and leave the app.
            var navigation = this.Application.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
                navigation.PopModalAsync();
            else if ((this.Application.MainPage as TabbedPage)?.CurrentPage is NavigationPage navigationPage && navigationPage.StackDepth > 1)
                navigationPage.PopAsync();
        }

        /// <summary>
        /// Holds a code up to the camera: the open scanner page reads it.
        /// </summary>
        public bool Scan(string text)
        {
            if (!(this.TopPage is ZXingScannerPage scannerPage))
                return false;
            scannerPage.Read(text);
            return true;
        }

        private int Tappable(Action tap)
        {
            this._taps.Add(tap);
            return this._taps.Count;
        }

        private void Draw(Element element, List<string> lines)
        {
            if (element is VisualElement visualElement && !visualElement.IsVisible)
                return;
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    lines.Add(label.Text);
                    break;
                case Button button:
                    // Buttons get a number whether or not they are enabled, while on a device a
                    // disabled button does not react to touches.
                    lines.Add($"[{this.Tappable(() => ((IButtonController)button).SendClicked())}] {button.Text}");
                    break;
                case Image image when image.Source != null:
                    lines.Add($"Image: {this.Describe(image.Source)}");
                    break;
                case ListView listView:
                    this.Draw(listView.Header as Element, lines);
                    foreach (var item in listView.ItemsSource ?? new object[0])
                        lines.Add($"[{this.Tappable(() => listView.SelectedItem = item)}] {this.RowText(listView.ItemTemplate, item)}");
                    break;
                case CarouselViewControl carousel:
                    var items = (carousel.ItemsSource ?? new object[0]).Cast<object>().ToList();
                    lines.Add(items.Count == 0 ? "Carousel: empty" : $"Carousel {carousel.Position + 1}/{items.Count}: {items.ElementAtOrDefault(carousel.Position)}");
                    break;
                case Map map:
                    var region = map.VisibleRegion;
                    lines.Add($"Map: {region?.Center.Latitude}/{region?.Center.Longitude} ({region?.LatitudeDegrees}x{region?.LongitudeDegrees} degrees){(map.IsShowingUser ? ", showing the user" : "")}");
                    foreach (var pin in map.Pins)
                        lines.Add($"Pin: {pin.Label}, {pin.Address} ({pin.Position.Latitude}/{pin.Position.Longitude})");
                    break;
                case WebView webView:
                    var url = (webView.Source as UrlWebViewSource)?.Url;
                    lines.Add($"Web: {url}");
                    if (url != null && url.StartsWith(AssetPrefix))
                    {
                        var html = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", url.Substring(AssetPrefix.Length)));
                        lines.AddRange(Regex.Replace(html, "<[^>]*>", "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
                    }
                    break;
                case ContentPage contentPage:
                    this.Draw(contentPage.Content, lines);
                    break;
                case ScrollView scrollView:
                    this.Draw(scrollView.Content, lines);
                    break;
                case ContentView contentView:
                    this.Draw(contentView.Content, lines);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                        this.Draw(child, lines);
                    break;
            }
        }

        private string RowText(DataTemplate template, object item)
        {
            var cell = (Cell)template.CreateContent();
            cell.BindingContext = item;
            var texts = new List<string>();
            switch (cell)
            {
                case ImageCell imageCell:
                    texts.Add(imageCell.Text);
                    texts.Add(imageCell.Detail);
                    texts.Add(imageCell.ImageSource == null ? null : $"Image: {this.Describe(imageCell.ImageSource)}");
                    break;
                case TextCell textCell:
                    texts.Add(textCell.Text);
                    texts.Add(textCell.Detail);
                    break;
                case ViewCell viewCell:
                    this.Draw(viewCell.View, texts);
                    break;
            }
            return string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t)));
        }

        /// <summary>
        /// A file's path, a URI, or a stream image saved as a PNG file.
        /// </summary>
        private string Describe(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case StreamImageSource stream:
                    if (!this._savedImages.TryGetValue(stream, out var path))
                    {
                        path = Path.Combine(Path.GetTempPath(), $"fenriro-device-{Environment.ProcessId}-{this._savedImages.Count + 1}.png");
                        using (var image = stream.Stream(CancellationToken.None).Result)
                        using (var file = File.Create(path))
                            image.CopyTo(file);
                        this._savedImages[stream] = path;
                    }
                    return path;
                default:
                    return source.ToString();
            }
        }
    }
}
