using Xamarin.Forms;

namespace Fenriro.App.Controls
{
    /// <summary>
    /// Gives the box the height of the top padding the platform needs: the status bar on iOS,
    /// none on Android.
    /// </summary>
    public class DevicePaddingBehavior : Behavior<BoxView>
    {
        protected override void OnAttachedTo(BoxView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.HeightRequest = Device.RuntimePlatform == Device.iOS ? 20 : 0;
        }
    }
}
