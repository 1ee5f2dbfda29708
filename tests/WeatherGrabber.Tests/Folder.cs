using System;
using System.IO;
using Xunit;

// The handlers keep their data in static fields, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeatherGrabber.Tests
{
	/// <summary>
	/// A new folder holding the program's shipped settings.xml, maps.xml and html/xsl, with both
	/// handlers initialized on it and settings loaded, as Form1 does at startup.
	/// </summary>
	static class Folder
	{
		public static string Make()
		{
			string from = AppDomain.CurrentDomain.BaseDirectory;
			string path = Path.Combine(Path.GetTempPath(), "wg-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(path, "html", "xsl"));
			foreach (string file in new[] { "settings.xml", "maps.xml" })
				File.Copy(Path.Combine(from, file), Path.Combine(path, file));
			foreach (string xsl in Directory.GetFiles(Path.Combine(from, "html", "xsl")))
				File.Copy(xsl, Path.Combine(path, "html", "xsl", Path.GetFileName(xsl)));
			SettingsHandler.Initialize("settings.xml", path);
			SettingsHandler.LoadSettings();
			LocationHandler.Initialize("locations.xml", path);
			return path;
		}
	}
}
