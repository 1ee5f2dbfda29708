// Stand-in for the Internet Explorer ActiveX browser control (AxSHDocVw.AxWebBrowser), which needs
// COM and so cannot run under Mono. It holds only what Form1 uses: Navigate reads the local HTML
// page and shows its text, tags stripped, in a read-only text box.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : TextBox, ISupportInitialize
	{
		private ContainerControl containingControl;
		private AxHost.State ocxState;

		public AxWebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Vertical;
		}

		public ContainerControl ContainingControl
		{
			get { return containingControl; }
			set { containingControl = value; }
		}

		public AxHost.State OcxState
		{
			get { return ocxState; }
			set { ocxState = value; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// Shows the text of the page at url. Line-ending tags become line breaks, cells are kept
		/// apart by spaces, other tags are dropped and entities decoded.
		/// </summary>
		public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			string html = File.ReadAllText(url);
			html = Regex.Replace(html, @"<(br|/tr|/p|/h\d|/div|/li|/table|/caption)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, @"<[^>]*>", "  ");
			html = Regex.Replace(html, @"[ \t]*\r?\n\s*", "\r\n");
			Text = WebUtility.HtmlDecode(html).Trim();
		}
	}
}
