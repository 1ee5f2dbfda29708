/*
 * Seeds the machine-wide Run key with the WeatherGrabber autostart value and an unrelated value,
 * runs the uninstall entry point twice, and checks both exit codes and which values survive.
 */
using Microsoft.Win32;
using Xunit;

namespace WeatherGrabber.Tests
{
	/// <summary>
	/// Needs the machine-wide Run key, which the test command makes in Mono's registry.
	/// </summary>
	public class UninstallTests
	{
		const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

		static int Uninstall()
		{
			return InstallUtilStandIn.Program.Main(new[] { "/u", typeof(WG_Custom_actions.WeatherUninstall).Assembly.Location });
		}

		[Fact]
		public void UninstallRemovesTheAutostartValueAndEndsQuietlyWhenItIsGone()
		{
			using (RegistryKey run = Registry.LocalMachine.OpenSubKey(RunKey, true))
			{
				run.SetValue("WeatherGrabber", "/opt/WeatherGrabber.exe");
				run.SetValue("Other", "kept");
			}
			Assert.Equal(0, Uninstall());
			using (RegistryKey run = Registry.LocalMachine.OpenSubKey(RunKey))
			{
				Assert.Null(run.GetValue("WeatherGrabber"));
				Assert.Equal("kept", run.GetValue("Other"));
			}
			// The second run finds no WeatherGrabber value and must still return zero.
			Assert.Equal(0, Uninstall());
			// Removes the seeded Other value so that it does not stay behind for later runs.
			using (RegistryKey run = Registry.LocalMachine.OpenSubKey(RunKey, true))
				run.DeleteValue("Other");
		}
	}
}
