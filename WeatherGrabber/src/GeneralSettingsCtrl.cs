/*
 * Shows six check boxes bound to on/off settings that SettingsHandler keeps as the strings "true"
 * and "false". Load checks each box whose setting is "true" and then sets loaded, and each box's
 * handler writes its setting back whenever it changes. Two handlers look at loaded, and they act
 * only on changes made after Load. The start-with-Windows box also adds or removes a Run entry in
 * the registry, and the metric box asks for a forecast refresh.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WeatherGrabber
{
	public class GeneralSettingsCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox genBox;
		private System.Windows.Forms.CheckBox gen3;
		private System.Windows.Forms.CheckBox gen2;
		private System.Windows.Forms.CheckBox gen1;
		private System.Windows.Forms.CheckBox gen6;
		private System.Windows.Forms.CheckBox gen4;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// False until Load has copied the saved settings into the boxes, because the checks made
		/// there fire the same change handlers as user clicks.
		/// </summary>
		private bool loaded=false;
		private System.Windows.Forms.CheckBox gen5;

		public GeneralSettingsCtrl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.genBox = new System.Windows.Forms.GroupBox();
			this.gen4 = new System.Windows.Forms.CheckBox();
			this.gen6 = new System.Windows.Forms.CheckBox();
			this.gen3 = new System.Windows.Forms.CheckBox();
			this.gen2 = new System.Windows.Forms.CheckBox();
			this.gen1 = new System.Windows.Forms.CheckBox();
			this.gen5 = new System.Windows.Forms.CheckBox();
			this.genBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// genBox
			// 
			this.genBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.gen5,
                                                                           this.gen4,
                                                                           this.gen6,
                                                                           this.gen3,
                                                                           this.gen2,
                                                                           this.gen1});
			this.genBox.Location = new System.Drawing.Point(8, 4);
			this.genBox.Name = "genBox";
			this.genBox.Size = new System.Drawing.Size(336, 172);
			this.genBox.TabIndex = 5;
			this.genBox.TabStop = false;
			this.genBox.Text = "General Settings";
			// 
			// gen4
			// 
			this.gen4.Location = new System.Drawing.Point(16, 120);
			this.gen4.Name = "gen4";
			this.gen4.Size = new System.Drawing.Size(264, 24);
			this.gen4.TabIndex = 6;
			this.gen4.Text = "Close Weather Grabber when \"X\" is clicked";
			this.gen4.CheckedChanged += new System.EventHandler(this.gen4_CheckedChanged);
			// 
			// gen6
			// 
			this.gen6.Location = new System.Drawing.Point(16, 24);
			this.gen6.Name = "gen6";
			this.gen6.Size = new System.Drawing.Size(256, 24);
			this.gen6.TabIndex = 5;
			this.gen6.Text = "Auto update forecasts on startup";
			this.gen6.CheckedChanged += new System.EventHandler(this.gen6_CheckedChanged);
			// 
			// gen3
			// 
			this.gen3.Location = new System.Drawing.Point(16, 96);
			this.gen3.Name = "gen3";
			this.gen3.Size = new System.Drawing.Size(280, 24);
			this.gen3.TabIndex = 2;
			this.gen3.Text = "Keep all windows on top";
			this.gen3.CheckedChanged += new System.EventHandler(this.gen3_CheckedChanged);
			// 
			// gen2
			// 
			this.gen2.Location = new System.Drawing.Point(16, 72);
			this.gen2.Name = "gen2";
			this.gen2.Size = new System.Drawing.Size(256, 24);
			this.gen2.TabIndex = 1;
			this.gen2.Text = "Start Weather Grabber when Windows starts";
			this.gen2.CheckedChanged += new System.EventHandler(this.gen2_CheckedChanged);
			// 
			// gen1
			// 
			this.gen1.Location = new System.Drawing.Point(16, 48);
			this.gen1.Name = "gen1";
			this.gen1.Size = new System.Drawing.Size(240, 24);
			this.gen1.TabIndex = 0;
			this.gen1.Text = "Start program minimized to tray";
			this.gen1.CheckedChanged += new System.EventHandler(this.gen1_CheckedChanged);
			// 
			// gen5
			// 
			this.gen5.Location = new System.Drawing.Point(16, 144);
			this.gen5.Name = "gen5";
			this.gen5.Size = new System.Drawing.Size(272, 24);
			this.gen5.TabIndex = 7;
			this.gen5.Text = "Use metric units";
			this.gen5.CheckedChanged += new System.EventHandler(this.gen5_CheckedChanged);
			// 
			// GeneralSettingsCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.genBox});
			this.Name = "GeneralSettingsCtrl";
			this.Size = new System.Drawing.Size(352, 184);
			this.Load += new System.EventHandler(this.GeneralSettingsCtrl_Load);
			this.genBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Only "true" checks a box; any other value leaves it unchecked. Checking a box here fires
		/// its handler, which for most boxes just rewrites the value it was read from.
		/// </summary>
		private void GeneralSettingsCtrl_Load(object sender, System.EventArgs e)
		{
			// load the defaults
			if (SettingsHandler.GetSetting("MinStartup").Equals("true")) 
			{
				gen1.Checked=true;
			}
			if (SettingsHandler.GetSetting("LoadStartup").Equals("true")) 
			{
				gen2.Checked=true;
			}
			if (SettingsHandler.GetSetting("KeepTop").Equals("true")) 
			{
				gen3.Checked=true;
			}
			if (SettingsHandler.GetSetting("CloseX").Equals("true")) 
			{
				gen4.Checked=true;
			}
			if (SettingsHandler.GetSetting("UseMetric").Equals("true")) 
			{
				gen5.Checked=true;
			}
			if (SettingsHandler.GetSetting("UpdateStartup").Equals("true")) 
			{
				gen6.Checked=true;
			}
			loaded=true;
		}

		private void gen6_CheckedChanged(object sender, System.EventArgs e)
		{
			if (gen6.Checked) 
			{
				SettingsHandler.SetSetting("UpdateStartup","true");
			}
			else 
			{
				SettingsHandler.SetSetting("UpdateStartup","false");
			}
		}

		private void gen1_CheckedChanged(object sender, System.EventArgs e)
		{
			if (gen1.Checked) 
			{
				SettingsHandler.SetSetting("MinStartup","true");
			}
			else 
			{
				SettingsHandler.SetSetting("MinStartup","false");
			}
		}

		private void gen2_CheckedChanged(object sender, System.EventArgs e)
		{
			// Without this guard, restoring a saved "true" on Load would rewrite the registry and
			// show its message box each time the control opens.
			if (loaded) 
			{
				if (gen2.Checked) 
				{
					SettingsHandler.SetSetting("LoadStartup","true");
					ModifyRegistry(true);
				}
				else 
				{
					SettingsHandler.SetSetting("LoadStartup","false");
					ModifyRegistry(false);
				}		
			}
		}

		private void gen3_CheckedChanged(object sender, System.EventArgs e)
		{
			if (gen3.Checked) 
			{
				SettingsHandler.SetSetting("KeepTop","true");
			}
			else 
			{
				SettingsHandler.SetSetting("KeepTop","false");
			}
		}

		private void gen4_CheckedChanged(object sender, System.EventArgs e)
		{
			if (gen4.Checked) 
			{
				SettingsHandler.SetSetting("CloseX","true");
			}
			else 
			{
				SettingsHandler.SetSetting("CloseX","false");
			}
		}

		private void gen5_CheckedChanged(object sender, System.EventArgs e)
		{
			if (gen5.Checked) 
			{
				SettingsHandler.SetSetting("UseMetric","true");
			}
			else 
			{
				SettingsHandler.SetSetting("UseMetric","false");
			}
			// Forecasts already shown keep their old units until they are refreshed. Load only
			// restores the saved value, so it asks nothing.
			if (loaded) 
			{
				MessageBox.Show("Please refresh your forecasts to update units","Units Changed",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Writes or removes the WeatherGrabber value under the machine-wide Run key, pointing at
		/// the exe in the program's folder; a program in C:\Apps gives C:\Apps\WeatherGrabber.exe.
		/// Any failure, such as no write access to the key or no value to delete, shows one error
		/// and leaves the already saved setting as it is.
		/// </summary>
		private void ModifyRegistry(bool add) 
		{
			string regLoc = Application.StartupPath + "\\WeatherGrabber.exe";
			RegistryKey LMRun, RK = null;

			// get the info for startup keys
			LMRun=Registry.LocalMachine;
			try 
			{
				RK=LMRun.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run",true);
				if (add) 
				{
					RK.SetValue("WeatherGrabber",regLoc);
					MessageBox.Show("Added to registry","Successful",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
				else 
				{
					RK.DeleteValue("WeatherGrabber");
					MessageBox.Show("Deleted from registry","Successful",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch 
			{
				MessageBox.Show("Error writing to registry","Cannot update registry",MessageBoxButtons.OK,MessageBoxIcon.Error);
				LMRun.Close();
				return;
			}
			finally 
			{
				// RK is null if the key was never opened.
				if (RK != null)
				{
					RK.Close();
				}
				LMRun.Close();
			}
		}
	}
}
