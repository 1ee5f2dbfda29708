using System;
using System.IO;
using Xunit;

// The handlers keep their data in static fields, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeatherGrabber.Tests
{
	/// <summary>
	/// A folder (a new one unless given) holding the program's shipped settings.xml, maps.xml and
	/// html/xsl, with both handlers initialized on it and settings loaded, as Form1 does at startup.
	/// </summary>
	static class Folder
	{
		public static string Make(string path = null)
		{
			string from = AppDomain.CurrentDomain.BaseDirectory;
			path = path ?? Path.Combine(Path.GetTempPath(), "wg-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(path, "html", "xsl"));
			foreach (string file in new[] { "settings.xml", "maps.xml" })
				File.Copy(Path.Combine(from, file), Path.Combine(path, file), true);
			foreach (string xsl in Directory.GetFiles(Path.Combine(from, "html", "xsl")))
				File.Copy(xsl, Path.Combine(path, "html", "xsl", Path.GetFileName(xsl)), true);
			SettingsHandler.Initialize("settings.xml", path);
			SettingsHandler.LoadSettings();
			LocationHandler.Initialize("locations.xml", path);
			return path;
		}
	}
}
