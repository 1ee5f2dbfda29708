using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WeatherGrabber
{
	/// <summary>
	/// Hosts the general and location settings controls. The controls write each setting as it
	/// changes, so this form saves nothing itself; Form1 saves on exit.
	/// </summary>
	public class Settings : System.Windows.Forms.Form
	{
		private WeatherGrabber.GeneralSettingsCtrl generalSettingsCtrl1;
		private WeatherGrabber.LocationSettingsCtrl locationSettingsCtrl1;
		private System.Windows.Forms.Button btnClose;
		private System.ComponentModel.Container components = null;

		public Settings()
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.generalSettingsCtrl1 = new WeatherGrabber.GeneralSettingsCtrl();
			this.locationSettingsCtrl1 = new WeatherGrabber.LocationSettingsCtrl();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// generalSettingsCtrl1
			// 
			this.generalSettingsCtrl1.Location = new System.Drawing.Point(0, 0);
			this.generalSettingsCtrl1.Name = "generalSettingsCtrl1";
			this.generalSettingsCtrl1.Size = new System.Drawing.Size(352, 184);
			this.generalSettingsCtrl1.TabIndex = 0;
			// 
			// locationSettingsCtrl1
			// 
			this.locationSettingsCtrl1.Location = new System.Drawing.Point(0, 184);
			this.locationSettingsCtrl1.Name = "locationSettingsCtrl1";
			this.locationSettingsCtrl1.Size = new System.Drawing.Size(352, 184);
			this.locationSettingsCtrl1.TabIndex = 1;
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(248, 376);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(96, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// Settings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 408);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.btnClose,
                                                                    this.locationSettingsCtrl1,
                                                                    this.generalSettingsCtrl1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Settings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// True when locations were added or deleted, so the owner rebinds its list.
		/// </summary>
		public bool WasUpdated 
		{
			get 
			{
				return locationSettingsCtrl1.Updated;
			}
		}
	}
}
