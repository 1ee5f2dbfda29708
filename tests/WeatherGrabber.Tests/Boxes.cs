using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WeatherGrabber.Tests
{
	/// <summary>
	/// Runs a call on this thread and closes each message box it opens. A box runs its own message
	/// loop, in which a timer of this thread ticks; the timer notes the box's caption and closes it.
	/// </summary>
	static class Boxes
	{
		public static List<string> Closed(Action call)
		{
			List<string> captions = new List<string>();
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
					{
						captions.Add(box.Text);
						box.Close();
					}
				};
				timer.Start();
				call();
			}
			return captions;
		}
	}
}
