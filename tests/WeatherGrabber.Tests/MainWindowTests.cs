using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WeatherGrabber.Tests
{
	/// <summary>
	/// Form1 reads its files from Application.StartupPath, the test host's folder. Each test puts the
	/// shipped settings and stylesheets there with two saved places, New York the default, and
	/// Dispose leaves the folder as it was. Needs the stand-ins that the test command starts.
	/// </summary>
	public class MainWindowTests : IDisposable
	{
		static readonly string startup = Application.StartupPath;
		readonly string[] files = { "settings.xml", "maps.xml", "locations.xml" };
		readonly byte[][] kept;
		readonly bool madeHtml = !Directory.Exists(P("html"));
		readonly Form1 form;

		static string P(string name)
		{
			return Path.Combine(startup, name);
		}

		public MainWindowTests()
		{
			kept = files.Select(f => File.Exists(P(f)) ? File.ReadAllBytes(P(f)) : null).ToArray();
			File.Delete(P("locations.xml"));
			Folder.Make(startup);
			foreach (string page in Directory.GetFiles(P("html"), "*.html"))
				File.Delete(page);
			SettingsHandler.SetSetting("DefaultCity", "New York, NY");
			SettingsHandler.SetSetting("DefaultID", "USNY0996");
			SettingsHandler.SetSetting("LastLoc", "USNY0996");
			SettingsHandler.SaveSettings();
			Assert.Throws<Exception>(() => LocationHandler.LoadLocations());
			LocationHandler.AddLocation("New York, NY", "USNY0996");
			LocationHandler.AddLocation("Seattle, WA", "USWA0395");
			LocationHandler.SaveLocations();
			form = new Form1();
		}

		public void Dispose()
		{
			form.Dispose();
			for (int i = 0; i < files.Length; i++)
			{
				if (kept[i] == null)
					File.Delete(P(files[i]));
				else
					File.WriteAllBytes(P(files[i]), kept[i]);
			}
			if (madeHtml)
				Directory.Delete(P("html"), true);
		}

		void Call(string method)
		{
			typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
		}

		T Field<T>(string field)
		{
			return (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		static string Page(string name)
		{
			return File.ReadAllText(P(Path.Combine("html", name + ".html")));
		}

		[Fact]
		public void StartWritesTheDefaultPlaceAndPutsItsFreshReadingInTheTray()
		{
			Call("Form1_Load");
			Assert.Contains("New York, NY", Page("cc"));
			string temp = SettingsHandler.GetSetting("LastTemp");
			int.Parse(temp);
			Assert.Equal("New York, NY\nTemp: " + temp + "\u00b0\nFeels: " + SettingsHandler.GetSetting("LastFeels") + "\u00b0",
				Field<NotifyIcon>("notifyIcon1").Text);
		}

		[Fact]
		public void ChoosingTheOtherPlaceFetchesIt()
		{
			Call("Form1_Load");
			Field<ComboBox>("comboLocation").SelectedIndex = 1;
			Assert.Contains("Seattle, WA", Page("cc"));
		}

		[Fact]
		public void TimerTickRewritesThePagesAndLogsTheUpdate()
		{
			EventLog log = new EventLog("Application");
			int before = EventLog.Exists("Application") ? log.Entries.Count : 0;
			Call("timer1_Tick");
			foreach (string page in new[] { "cc", "hourly", "tenday", "detailed" })
				Assert.Contains("New York, NY", Page(page));
			Assert.Equal(before + 1, log.Entries.Count);
			EventLogEntry entry = log.Entries[before];
			Assert.Equal("Weather Grabber", entry.Source);
			Assert.StartsWith("Auto updated weather at ", entry.Message);
		}

		/// <summary>
		/// A launcher that cannot start shows an error box, so the handler runs on its own thread
		/// and the test fails instead of waiting on the box. Then it waits for the launcher's line.
		/// </summary>
		string Launched(string handler)
		{
			string log = Environment.GetEnvironmentVariable("LAUNCH_LOG");
			int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
			Thread call = new Thread(() => Call(handler)) { IsBackground = true };
			call.Start();
			Assert.True(call.Join(10000), handler + " showed an error");
			for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length == before); i++)
				Thread.Sleep(100);
			return File.ReadAllLines(log).Skip(before).Single();
		}

		[Fact]
		public void HelpMenuOpensTheReadmeAndTheWebsite()
		{
			// The website is opened in C:\, which stands for the Windows drive root in the test's folder.
			Directory.CreateDirectory("C:\\");
			Assert.Equal("wordpad readme.rtf", Launched("menuReadme_Click"));
			Assert.Equal("iexplore http://www.briteria.com", Launched("menuWebsite_Click"));
		}

		[Fact]
		public void ShutdownMessageSavesSettingsAndLocations()
		{
			File.Delete(P("settings.xml"));
			File.Delete(P("locations.xml"));
			object[] args = { Message.Create(form.Handle, 17, IntPtr.Zero, IntPtr.Zero) };
			typeof(Form1).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
			Assert.True(File.Exists(P("settings.xml")));
			Assert.True(File.Exists(P("locations.xml")));
		}

		[Fact]
		public void AStartWithNoPlaceAddedClosesWithoutFetching()
		{
			// The constructor sets closeX when the first run adds no place.
			typeof(Form1).GetField("closeX", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, true);
			Call("Form1_Load");
			Assert.False(File.Exists(P(Path.Combine("html", "cc.html"))));
		}

		[Fact]
		public void ADefaultPlaceMissingFromTheListLeavesNoPlaceSelected()
		{
			Call("Form1_Load");
			SettingsHandler.SetSetting("DefaultCity", "Chicago, IL");
			form.LoadComboBox();
			Assert.Equal(-1, Field<ComboBox>("comboLocation").SelectedIndex);
		}
	}
}
