// Stand-in for Xamarin.Forms.Maps: the map view with its pins and visible region, without a
// map renderer behind it.
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public bool IsShowingUser { get; set; }

        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// VisibleRegion is set at once here, whereas in Xamarin.Forms.Maps the platform renderer
        /// sets it after the map has moved.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            this.VisibleRegion = mapSpan;
        }
    }

    public class Pin
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public PinType Type { get; set; }

        public Position Position { get; set; }
    }

    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            this.Center = center;
            this.LatitudeDegrees = latitudeDegrees;
            this.LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }
    }
}
