/*
 * Reads the app version once, from the FullSemVer static field of a GitVersionInformation type
 * found by reflection. If no such type exists, the first access to Version fails with a type
 * initialization error.
 */
using System;
using System.Linq;
using System.Reflection;

public static class VersionHelper
{

    public static string Version { get; } = GetAppVersion();
    
	private static string GetAppVersion()
	{
		Assembly mainAssembly = Assembly.GetCallingAssembly();
		Type type = mainAssembly.GetType("FenriRo.App.Droid.GitVersionInformation", throwOnError: false)
					?? mainAssembly.DefinedTypes.FirstOrDefault(t => t.Name == "GitVersionInformation");
		if (type == null)
			throw new Exception($"Couldn't find the GitVersionInformation class defined in the Assembly {mainAssembly.GetName().Name}");

		var field = type.GetField("FullSemVer");
		return (string)field.GetValue(null);
	}
}
