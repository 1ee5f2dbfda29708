/*
 * Drives the Maps dialog through its private event handlers by reflection, on a new folder from
 * Folder.Make. The first test loads the dialog, then picks a region, which swaps the map list.
 * Picking a map shows its image and URL, and clearing resets both. The second test supplies a
 * one-region map file whose image cannot load. It checks that one error box appears and that the
 * dialog stays usable afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WeatherGrabber.Tests
{
	/// <summary>
	/// Needs the weather stand-in server, which draws the map images.
	/// </summary>
	public class MapsTests
	{
		/// <summary>
		/// If no field has this name, GetField returns null. A renamed field then fails at the
		/// caller with a NullReferenceException.
		/// </summary>
		static FieldInfo Field(string name)
		{
			return typeof(Maps).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
		}

		/// <summary>
		/// Each handler takes a sender and EventArgs, so the dialog itself is passed as the sender.
		/// </summary>
		static void Call(Maps m, string method)
		{
			typeof(Maps).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m, new object[] { m, EventArgs.Empty });
		}

		[Fact]
		public void PickingARegionListsItsMapsAndPickingAMapShowsItsImage()
		{
			string path = Folder.Make();
			Maps m = new Maps();
			// The test host's startup folder is not the program's, so the dialog reads the copied maps.xml.
			Field("PATH").SetValue(m, Path.Combine(path, "maps.xml"));
			Call(m, "Maps_Load");
			ComboBox regions = (ComboBox)Field("comboRegion").GetValue(m);
			ComboBox maps = (ComboBox)Field("comboMap").GetValue(m);
			PictureBox picture = (PictureBox)Field("picBox").GetValue(m);
			StatusBarPanel status = (StatusBarPanel)Field("sbFileName").GetValue(m);
			Assert.Equal("Ready", status.Text);
			// Loading alone already fills the map list, here with the two us maps in file order.
			Assert.Equal(new[] { "http://maps.weather.example/us/temperature.bmp", "http://maps.weather.example/us/humidity.bmp" },
				maps.Items.Cast<WeatherMap>().Select(map => map.Url));

			regions.SelectedIndex = 2;
			// The handler is called directly after setting SelectedIndex, so the test does not
			// depend on the event being wired. Swapping regions must leave the picture empty.
			Call(m, "comboRegion_SelectedIndexChanged");
			Assert.Equal("West", regions.SelectedValue);
			Assert.Equal(new[] { "http://maps.weather.example/west/temperature.bmp", "http://maps.weather.example/west/humidity.bmp" },
				maps.Items.Cast<WeatherMap>().Select(map => map.Url));
			Assert.Null(picture.Image);

			maps.SelectedIndex = 1;
			Call(m, "comboMap_SelectedIndexChanged");
			// After a map is chosen, the picture holds the fetched image, 450 by 304 pixels, and
			// the status bar shows its URL.
			Assert.Equal(450, picture.Image.Width);
			Assert.Equal(304, picture.Image.Height);
			Assert.Equal("http://maps.weather.example/west/humidity.bmp", status.Text);

			Call(m, "contextClear_Click");
			Assert.Null(picture.Image);
			Assert.Equal("Ready", status.Text);
			m.Dispose();
		}

		[Fact]
		public void AMapThatFailsToLoadIsReportedAndLeavesTheDialogReady()
		{
			string path = Folder.Make();
			File.WriteAllText(Path.Combine(path, "maps.xml"), "<maps><region name=\"Nowhere\"><map><name>Missing</name>"
				+ "<url>http://maps.weather.example/nowhere/temperature.bmp</url></map></region></maps>");
			Maps m = new Maps();
			Field("PATH").SetValue(m, Path.Combine(path, "maps.xml"));
			Call(m, "Maps_Load");
			// Boxes.Closed returns the captions of the message boxes closed during the refresh.
			// Exactly one box, captioned "Error loading map", is expected.
			Assert.Equal(new[] { "Error loading map" }, Boxes.Closed(() => Call(m, "contextRefresh_Click")));
			// The wait cursor must be reset even when loading fails.
			Assert.Equal(Cursors.Default, m.Cursor);
			Assert.Null(((PictureBox)Field("picBox").GetValue(m)).Image);
			m.Dispose();
		}
	}
}
