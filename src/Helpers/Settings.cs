using System;

namespace Fenriro.App.Helpers
{
    public static class Settings
    {
        /// <summary>
        /// The backend address, from the environment variable FENRIRO_API where it is set.
        /// </summary>
        public static string ApiBaseUrl => Environment.GetEnvironmentVariable("FENRIRO_API") ?? "http://imageapi.example/v1/";
    }
}
