/*
 * Tests SettingsHandler, LocationHandler and the two settings controls on folders made by
 * Folder.Make. The handlers keep static state, so each test first calls Folder.Make or Initialize.
 * Saving and then initializing again on the same path checks the round trip through disk. The
 * controls' private fields and handlers are reached by reflection, and Boxes.Closed records the
 * message boxes that a step shows.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WeatherGrabber.Tests
{
	public class SettingsAndLocationsTests
	{
		/// <summary>
		/// Searches only the runtime type, so private fields declared on a base class are not
		/// found.
		/// </summary>
		static object Member(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// args goes straight to Invoke, so event handlers need the sender and EventArgs given
		/// explicitly.
		/// </summary>
		static void Call(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		[Fact]
		public void ShippedSettingsHoldEveryNameTheProgramReads()
		{
			Folder.Make();
			string[] names = { "UseProxy", "ProxyHost", "ProxyPort", "ProxyUser", "ProxyPass", "UseMetric", "DefaultCity",
				"DefaultID", "LastTemp", "LastFeels", "LastLoc", "UpdateAuto", "UpdateInterval", "UpdateStartup", "UpdateCC",
				"UpdateHourly", "UpdateTenday", "UpdateDetailed", "MinStartup", "LoadStartup", "KeepTop", "CloseX",
				"ShowDegSymbol", "ShowFeelsLike", "ShowFirstDigit", "FontFamily", "FontSize" };
			foreach (string name in names)
				Assert.NotNull(SettingsHandler.GetSetting(name));
			Assert.Equal("none", SettingsHandler.GetSetting("DefaultCity"));
			Assert.Equal("", SettingsHandler.GetSetting("ProxyHost"));
			// int.Parse throws on a non-numeric interval, which fails the test before the
			// comparison.
			Assert.True(int.Parse(SettingsHandler.GetSetting("UpdateInterval")) > 0);
			// An unknown name yields the empty string rather than null or an exception.
			Assert.Equal(string.Empty, SettingsHandler.GetSetting("NoSuchSetting"));
		}

		[Fact]
		public void SettingsAreSetAddedAndSavedToLoadBack()
		{
			string path = Folder.Make();
			SettingsHandler.SetSetting("UseMetric", "true");
			// A name absent from the file is added by SetSetting and saved as well. The apostrophe
			// must survive the save and load.
			SettingsHandler.SetSetting("Added", "it's new");
			SettingsHandler.SaveSettings();

			// Initializing again on the same folder and loading rereads the saved file in place of
			// the in-memory values.
			SettingsHandler.Initialize("settings.xml", path);
			SettingsHandler.LoadSettings();
			Assert.Equal("true", SettingsHandler.GetSetting("UseMetric"));
			Assert.Equal("it's new", SettingsHandler.GetSetting("Added"));
			Assert.Equal("false", SettingsHandler.GetSetting("KeepTop"));
		}

		[Fact]
		public void MissingSettingsFileIsReportedAsNotFound()
		{
			// The folder does not exist. Assert.Throws needs exactly FileNotFoundException here,
			// not a subclass or a general Exception.
			SettingsHandler.Initialize("settings.xml", Path.GetTempPath() + "no-such-folder");
			Assert.Throws<FileNotFoundException>(() => SettingsHandler.LoadSettings());
		}

		[Fact]
		public void MissingLocationsFileLeavesAnEmptyListToAddTo()
		{
			Folder.Make();
			// A missing locations file throws a plain Exception with this message. It still leaves
			// an empty table, so AddLocation works afterwards.
			Exception e = Assert.Throws<Exception>(() => LocationHandler.LoadLocations());
			Assert.Equal("No locations detected, please add a new location", e.Message);
			Assert.True(LocationHandler.IsEmpty());
		}

		[Fact]
		public void LocationsAreAddedDeletedAndSavedToLoadBack()
		{
			string path = Folder.Make();
			Assert.Throws<Exception>(() => LocationHandler.LoadLocations());
			LocationHandler.AddLocation("New York, NY", "USNY0996");
			LocationHandler.AddLocation("Newark, NJ", "USNJ0355");
			// Duplicates are detected by ID. A different city name with an existing ID is refused.
			Assert.Equal("Location already exists", Assert.Throws<Exception>(() => LocationHandler.AddLocation("Other", "USNJ0355")).Message);
			LocationHandler.DeleteLocation("USNY0996");
			Assert.Equal("Location not found", Assert.Throws<Exception>(() => LocationHandler.DeleteLocation("USNY0996")).Message);
			LocationHandler.SaveLocations();

			LocationHandler.Initialize("locations.xml", path);
			LocationHandler.LoadLocations();
			var rows = LocationHandler.GetDataSet().Tables[0].Rows;
			Assert.Single(rows);
			Assert.Equal("Newark, NJ", rows[0]["CITY"]);
			// The key is restored on load, so a saved place is found by its ID again.
			LocationHandler.DeleteLocation("USNJ0355");
			Assert.True(LocationHandler.IsEmpty());
		}

		[Fact]
		public void GeneralSettingsAskForARefreshOnlyWhenTheUnitsChange()
		{
			Folder.Make();
			SettingsHandler.SetSetting("UseMetric", "true");
			GeneralSettingsCtrl general = new GeneralSettingsCtrl();
			// Loading the control sets its boxes from the settings without opening any message
			// box.
			Assert.Empty(Boxes.Closed(() => Call(general, "GeneralSettingsCtrl_Load", general, EventArgs.Empty)));
			CheckBox metric = (CheckBox)Member(general, "gen5");
			Assert.True(metric.Checked);
			// Unchecking the metric box writes UseMetric at once and shows a single box captioned
			// "Units Changed".
			Assert.Equal(new[] { "Units Changed" }, Boxes.Closed(() => metric.Checked = false));
			Assert.Equal("false", SettingsHandler.GetSetting("UseMetric"));
			general.Dispose();
		}

		[Fact]
		public void LocationSettingsKeepTheSavedDefaultWhenTheListIsBoundAgain()
		{
			Folder.Make();
			Assert.Throws<Exception>(() => LocationHandler.LoadLocations());
			LocationHandler.AddLocation("New York, NY", "USNY0996");
			LocationHandler.AddLocation("Seattle, WA", "USWA0395");
			SettingsHandler.SetSetting("DefaultCity", "Seattle, WA");
			SettingsHandler.SetSetting("DefaultID", "USWA0395");
			LocationSettingsCtrl locations = new LocationSettingsCtrl();
			Call(locations, "LocationSettingsCtrl_Load", locations, EventArgs.Empty);
			// As the Add button does once its dialog has added a place.
			LocationHandler.AddLocation("Chicago, IL", "USIL0225");
			Call(locations, "BindLocations");
			// Binding again after the list grows must keep the saved default selected and leave
			// DefaultCity and DefaultID unchanged.
			Assert.Equal("Seattle, WA", locations.comboLocation.Text);
			Assert.Equal("Seattle, WA", SettingsHandler.GetSetting("DefaultCity"));
			Assert.Equal("USWA0395", SettingsHandler.GetSetting("DefaultID"));
			locations.Dispose();
		}
	}
}
