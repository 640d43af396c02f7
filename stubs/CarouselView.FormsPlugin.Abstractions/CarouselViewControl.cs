// Stand-in for CarouselView.FormsPlugin: the carousel view with its items, item template and
// current position; the renderer's Init has nothing to set up.
namespace CarouselView.FormsPlugin.Abstractions
{
    using System.Collections;
    using Xamarin.Forms;

    public class CarouselViewControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    /// <summary>
    /// CarouselViewRenderer here is a static class whose Init does nothing, unlike the plugin,
    /// where it is the Android renderer class that draws CarouselViewControl.
    /// </summary>
    public static class CarouselViewRenderer
    {
        public static void Init()
        {
        }
    }
}
