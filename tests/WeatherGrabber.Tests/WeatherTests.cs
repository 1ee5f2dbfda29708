/*
 * Drives WeatherHandler page writing and the AddLocation dialog end to end, reading results back
 * from files under the html subfolder of the path Folder.Make returns, and from SettingsHandler.
 * Every test calls Folder.Make first. Settings changed between WriteCC calls steer the next fetch,
 * so the order of setting and fetching matters within a test. The dialog test reaches private
 * event handlers and controls by reflection through Call and Field.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WeatherGrabber.Tests
{
	/// <summary>
	/// Needs the weather stand-in server, reached through http_proxy as the test command sets it.
	/// </summary>
	public class WeatherTests
	{
		/// <summary>
		/// Invokes a non-public instance method with the target as sender and EventArgs.Empty, the
		/// two arguments a WinForms event handler takes. A misspelt name makes GetMethod return
		/// null, so the call fails with NullReferenceException.
		/// </summary>
		static object Call(object target, string method)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(target, new object[] { target, EventArgs.Empty });
		}

		/// <summary>
		/// Reads a private instance field such as a designer-made control. The cast throws
		/// InvalidCastException if the field holds another type.
		/// </summary>
		static T Field<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		[Fact]
		public void FourPagesAreWrittenAndCurrentConditionsKeepTheReading()
		{
			string path = Folder.Make();
			WeatherHandler wh = new WeatherHandler(path, "USNY0996");
			wh.WriteCC();
			wh.WriteHourly();
			wh.WriteTenday();
			wh.WriteDetailed();

			foreach (string page in new[] { "cc", "hourly", "tenday", "detailed" })
				Assert.Contains("New York, NY", File.ReadAllText(Path.Combine(path, "html", page + ".html")));
			// Splitting on "<tr>" gives one piece before the first row plus one piece per row, and
			// the count drops that leading piece and one further row. For example, 25 "<tr>" tags
			// give 26 pieces, and 26 - 2 = 24.
			Assert.Equal(24, File.ReadAllText(Path.Combine(path, "html", "hourly.html")).Split(new[] { "<tr>" }, StringSplitOptions.None).Length - 2);
			Assert.Contains("Night:", File.ReadAllText(Path.Combine(path, "html", "detailed.html")));
			// WriteCC must store the fetched reading under LastTemp and LastFeels. The int.Parse
			// calls below throw if either value is not a whole number.
			Assert.Equal(wh.GetTemp(), SettingsHandler.GetSetting("LastTemp"));
			Assert.Equal(wh.GetFeelsLike(), SettingsHandler.GetSetting("LastFeels"));
			int.Parse(wh.GetTemp());
			int.Parse(wh.GetFeelsLike());
		}

		[Fact]
		public void AStylesheetThatFailsLeavesThePageFreeForTheNextFetch()
		{
			string path = Folder.Make();
			string xsl = Path.Combine(path, "html", "xsl", "cc_style.xslt");
			string kept = File.ReadAllText(xsl);
			File.WriteAllText(xsl, "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
				+ "<xsl:template match=\"/\"><html><xsl:message terminate=\"yes\">stop</xsl:message></html></xsl:template></xsl:stylesheet>");
			WeatherHandler wh = new WeatherHandler(path, "USNY0996");
			// The xsl:message with terminate="yes" aborts the transform. The later WriteCC, run
			// after the file is restored, shows that the failed attempt left cc.html writable.
			Assert.ThrowsAny<Exception>(() => wh.WriteCC());
			File.WriteAllText(xsl, kept);
			wh.WriteCC();
			Assert.Contains("New York, NY", File.ReadAllText(Path.Combine(path, "html", "cc.html")));
		}

		[Fact]
		public void AnErrorReplyIsWrittenAndKeepsTheLastReading()
		{
			string path = Folder.Make();
			SettingsHandler.SetSetting("LastTemp", "71");
			WeatherHandler wh = new WeatherHandler(path, "none");
			// With the location id none, cc.html must still be written, while LastTemp keeps the
			// seeded 71.
			wh.WriteCC();
			Assert.True(File.Exists(Path.Combine(path, "html", "cc.html")));
			Assert.Equal("71", SettingsHandler.GetSetting("LastTemp"));
		}

		[Fact]
		public void MetricSettingChangesTheUnitsOfTheNextFetch()
		{
			string path = Folder.Make();
			WeatherHandler wh = new WeatherHandler(path, "USAZ0166");
			wh.WriteCC();
			string standard = File.ReadAllText(Path.Combine(path, "html", "cc.html"));
			// Only this setting changes between the two fetches, so any change of units in cc.html
			// comes from it. Unit then reads back as &unit=m.
			SettingsHandler.SetSetting("UseMetric", "true");
			wh.WriteCC();
			string metric = File.ReadAllText(Path.Combine(path, "html", "cc.html"));

			Assert.Contains("\u00b0F", standard);
			Assert.Contains("mph", standard);
			Assert.DoesNotContain("km/h", standard);
			Assert.Contains("\u00b0C", metric);
			Assert.Contains("km/h", metric);
			Assert.Equal("&unit=m", wh.Unit);
		}

		[Fact]
		public void UseProxySendsRequestsToTheConfiguredProxy()
		{
			string path = Folder.Make();
			Uri server = new Uri(Environment.GetEnvironmentVariable("http_proxy"));
			WeatherHandler wh = new WeatherHandler(path, "USWA0395");
			SettingsHandler.SetSetting("UseProxy", "true");
			SettingsHandler.SetSetting("ProxyHost", "127.0.0.1");
			SettingsHandler.SetSetting("ProxyPort", "9");
			// The fetch is expected to fail with WebException, which shows the request went to
			// ProxyHost and ProxyPort.
			Assert.Throws<WebException>(() => wh.WriteCC());

			// Pointing ProxyPort at the port of the http_proxy server, with ProxyUser set, must
			// let the fetch succeed.
			SettingsHandler.SetSetting("ProxyPort", server.Port.ToString());
			SettingsHandler.SetSetting("ProxyUser", "user");
			wh.WriteCC();
			Assert.Contains("Seattle, WA", File.ReadAllText(Path.Combine(path, "html", "cc.html")));
		}

		[Fact]
		public void AddLocationSearchesAndMakesTheFirstAddedPlaceTheDefault()
		{
			Folder.Make();
			// Before any place is added, LoadLocations must throw exactly Exception, since
			// Assert.Throws rejects derived types.
			Assert.Throws<Exception>(() => LocationHandler.LoadLocations());
			AddLocation a = new AddLocation();
			Call(a, "AddLocation_Load");
			ListBox list = Field<ListBox>(a, "listBox1");

			Field<TextBox>(a, "txtSearch").Text = "85001";
			Call(a, "btnSearch_Click");
			Assert.Equal(new[] { "Phoenix, AZ" }, list.Items.Cast<string>());

			Field<TextBox>(a, "txtSearch").Text = "new";
			Call(a, "btnSearch_Click");
			Assert.Equal(new[] { "New York, NY", "Newark, NJ", "New Orleans, LA" }, list.Items.Cast<string>());
			list.SelectedIndex = 1;
			Call(a, "listBox1_SelectedIndexChanged");
			Call(a, "btnAdd_Click");
			Assert.Equal(DialogResult.OK, a.DialogResult);
			Assert.Equal("Newark, NJ", SettingsHandler.GetSetting("DefaultCity"));
			Assert.Equal("USNJ0355", SettingsHandler.GetSetting("DefaultID"));

			list.SelectedIndex = 2;
			Call(a, "listBox1_SelectedIndexChanged");
			Call(a, "btnAdd_Click");
			Assert.Equal(2, LocationHandler.GetDataSet().Tables[0].Rows.Count);
			// Adding New Orleans gives two stored locations, but the default stays with the first
			// place added.
			Assert.Equal("USNJ0355", SettingsHandler.GetSetting("DefaultID"));
			a.Dispose();
		}
	}
}
