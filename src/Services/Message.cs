/*
 * Shows the given text as an Android toast, long or short, on the application context.
 */
using Android.Widget;

namespace Fenriro.App.Services
{
	public class Message
	{
		public static void LongAlert(string message)
		{
			Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
		}

		public static void ShortAlert(string message)
		{
			Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
		}
	}
}
