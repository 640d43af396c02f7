/*
 * Resolves a relative address against the API base URL from settings, giving null on null or
 * unparsable input.
 */
using Fenriro.App.Helpers;
using System;

namespace Fenriro.App.Services
{
	public class ImageService
	{
		public static string GenerateUri(string relativeUri)
		{
			if (relativeUri == null)
				return null;
			try
			{
				return (new Uri(new Uri(Settings.ApiBaseUrl), relativeUri)).ToString();
			}
			catch { }
			return null;
		}
	}
}
