/*
 * Shows a map with one pin per catalog location that has coordinates, and zooms toward the device
 * position when location permission is granted. The constructor subscribes to the repository's
 * revision event so pins are rebuilt whenever it fires, loads pins once, sets a wide starting
 * region, then starts the zoom without awaiting it.
 */
using System;
using System.Linq;
using FenriRo.App.Api;
using Fenriro.App.Repositories;
using Fenriro.App.Services;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Fenriro.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage
    {
        private readonly PosLocationRepository _posLocationRepository;

        public MapPage()
        {
            InitializeComponent();

            _posLocationRepository =
                ServiceFactory.CatalogRepositoryService.GetRepository<PosLocationRepository>();
            _posLocationRepository.NewRevision += (s, e) =>
            {
                // Each revision reloads the pins on the main thread.
                Device.BeginInvokeOnMainThread(LoadPins);
            };
            LoadPins();
            // Starting view is a 2-degree span; it stays if ZoomToLocation fails or permission is
            // refused.
            Map.MoveToRegion(new MapSpan(new Position(47.75, 15.5), 2f, 2f));
            ZoomToLocation();
        }

        /// <summary>
        /// Any exception, such as a failed position lookup, is caught and ignored, so the page
        /// keeps the starting region.
        /// </summary>
        private async void ZoomToLocation()
        {
            try
            {
                // Request location access
                var status = await PermissionsImplementation.Current.RequestPermissionsAsync(Permission.Location);

                if (status[Permission.Location] == PermissionStatus.Granted)
                {
                    // show my user location if I grant permission
                    Map.IsShowingUser = true;
                    // zoom to my current location
                    var location = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromMilliseconds(10000));
                    // Waits up to 10 seconds for a fix, then narrows to a 0.05-degree span.
                    Map.MoveToRegion(new MapSpan(new Position(location.Latitude, location.Longitude), 0.05, 0.05));
                }
            }
            catch
            {
            }
        }

        private async void LoadPins()
        {
            var items = await _posLocationRepository.GetCatalogItem();
            // A null result leaves the existing pins in place.
            if (items == null)
                return;

            // Clearing first makes each reload replace the pins instead of adding duplicates.
            Map.Pins.Clear();
            // Skips any location where either coordinate is exactly 0.
            foreach (var area in items.Where(i => i.GpsLat != 0 && i.GpsLon != 0))
            {
                Map.Pins.Add(new Pin
                {
                    Label = area.Title,
                    Address = area.Address,
                    Type = PinType.Place,
                    Position = new Position(area.GpsLat, area.GpsLon)
                });
            }
        }
    }
}
