// Stand-in for the Windows installer host of custom actions (InstallUtil /u), since Mono's
// installutil calls Install for /u. `InstallUtil /u <assembly>` creates each Installer type of the
// assembly marked [RunInstaller(true)] and calls its Uninstall with an empty saved state.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace InstallUtilStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2 || args[0] != "/u")
			{
				Console.Error.WriteLine("usage: InstallUtil /u <assembly>");
				return 1;
			}
			foreach (Type type in Assembly.LoadFrom(args[1]).GetTypes())
			{
				RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
				if (typeof(Installer).IsAssignableFrom(type) && run != null && run.RunInstaller)
				{
					Console.WriteLine("Uninstalling " + type.FullName);
					((Installer)Activator.CreateInstance(type)).Uninstall(new Hashtable());
				}
			}
			return 0;
		}
	}
}
