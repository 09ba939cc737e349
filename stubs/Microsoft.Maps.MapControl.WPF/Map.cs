// Stand-in for the Bing Maps WPF control (Microsoft.Maps.MapControl.WPF, not served by NuGet here),
// with only the members that RalsaTec uses. The map is a web service and a renderer that cannot be
// had here: the Map is a plain panel that holds its layers and shapes and keeps its centre, zoom
// level, mode and credentials; it fetches no tiles and does not project locations to the screen.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Maps.MapControl.WPF
{
    /// <summary>A point on the earth in degrees. As text: "latitude,longitude".</summary>
    [TypeConverter(typeof(LocationConverter))]
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString()
        {
            return Latitude.ToString(CultureInfo.InvariantCulture) + "," + Longitude.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Reads a Location from "latitude,longitude" (as bindings to text need).</summary>
    public class LocationConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string tekst))
            {
                return base.ConvertFrom(context, culture, value);
            }
            var delen = tekst.Split(',');
            if (delen.Length != 2)
            {
                throw new FormatException("A location is written as \"latitude,longitude\": " + tekst);
            }
            return new Location
            {
                Latitude = double.Parse(delen[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                Longitude = double.Parse(delen[1], NumberStyles.Float, CultureInfo.InvariantCulture)
            };
        }
    }

    /// <summary>The corners of a polyline or polygon.</summary>
    public class LocationCollection : ObservableCollection<Location>
    {
    }

    /// <summary>The key that the map service is used with.</summary>
    public abstract class CredentialsProvider
    {
    }

    public class ApplicationIdCredentialsProvider : CredentialsProvider
    {
        public ApplicationIdCredentialsProvider(string applicationId)
        {
        }
    }

    /// <summary>The kind of map that the service draws.</summary>
    public abstract class MapMode
    {
    }

    public class RoadMode : MapMode
    {
    }

    public class AerialMode : MapMode
    {
        public AerialMode(bool labels)
        {
        }
    }

    /// <summary>The map: its layers and shapes lie over each other.</summary>
    public class MapCore : Grid
    {
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register(
            nameof(Center), typeof(Location), typeof(MapCore), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            nameof(ZoomLevel), typeof(double), typeof(MapCore), new FrameworkPropertyMetadata(1.0));

        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(
            nameof(Mode), typeof(MapMode), typeof(MapCore), new FrameworkPropertyMetadata(new RoadMode()));

        public Location Center
        {
            get { return (Location)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        public MapMode Mode
        {
            get { return (MapMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        public CredentialsProvider CredentialsProvider { get; set; }
    }

    public class Map : MapCore
    {
    }

    /// <summary>A layer of elements; without a projection their locations place nothing.</summary>
    public class MapLayer : Canvas
    {
        public void AddChild(UIElement element, Location location)
        {
            Children.Add(element);
        }
    }

    /// <summary>A line or area through locations, with the brushes of a shape.</summary>
    public abstract class MapShapeBase : Shape
    {
        public static readonly DependencyProperty LocationsProperty = DependencyProperty.Register(
            nameof(Locations), typeof(LocationCollection), typeof(MapShapeBase), new PropertyMetadata(null));

        public LocationCollection Locations
        {
            get { return (LocationCollection)GetValue(LocationsProperty); }
            set { SetValue(LocationsProperty, value); }
        }

        /// <summary>Without a projection the shape has no outline on the screen.</summary>
        protected override Geometry DefiningGeometry => Geometry.Empty;
    }

    public class MapPolyline : MapShapeBase
    {
    }

    public class MapPolygon : MapShapeBase
    {
    }
}
