/*
 * Copies the five stored proxy values into the controls when the form loads and writes them back
 * through SettingsHandler only when OK is pressed. OK sets DialogResult to OK, which closes a form
 * shown with ShowDialog. Cancel writes nothing. UseProxy is kept as the literal strings "true" and
 * "false", and the other four values are kept as raw text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WeatherGrabber
{
	/// <summary>
	/// Edits the proxy settings that WeatherHandler reads. OK stores all five, Cancel leaves them
	/// as they were.
	/// </summary>
	public class ProxySettingsPopup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkUseProxy;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtHost;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtPass;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		public ProxySettingsPopup()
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkUseProxy = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtPass = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.btnCancel,
                                                                              this.btnOK,
                                                                              this.txtPass,
                                                                              this.label4,
                                                                              this.txtUser,
                                                                              this.label3,
                                                                              this.txtPort,
                                                                              this.label2,
                                                                              this.txtHost,
                                                                              this.label1,
                                                                              this.chkUseProxy});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(280, 184);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Proxy Settings";
			// 
			// chkUseProxy
			// 
			this.chkUseProxy.Location = new System.Drawing.Point(8, 16);
			this.chkUseProxy.Name = "chkUseProxy";
			this.chkUseProxy.Size = new System.Drawing.Size(200, 24);
			this.chkUseProxy.TabIndex = 0;
			this.chkUseProxy.Text = "Use a proxy server";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Host:";
			// 
			// txtHost
			// 
			this.txtHost.Location = new System.Drawing.Point(88, 44);
			this.txtHost.Name = "txtHost";
			this.txtHost.Size = new System.Drawing.Size(184, 20);
			this.txtHost.TabIndex = 2;
			this.txtHost.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 74);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Port:";
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(88, 70);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(64, 20);
			this.txtPort.TabIndex = 4;
			this.txtPort.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 100);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "User:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(88, 96);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(184, 20);
			this.txtUser.TabIndex = 6;
			this.txtUser.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 126);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Password:";
			// 
			// txtPass
			// 
			this.txtPass.Location = new System.Drawing.Point(88, 122);
			this.txtPass.Name = "txtPass";
			this.txtPass.PasswordChar = '*';
			this.txtPass.Size = new System.Drawing.Size(184, 20);
			this.txtPass.TabIndex = 8;
			this.txtPass.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(72, 152);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 23);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(176, 152);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 23);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ProxySettingsPopup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 200);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.groupBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ProxySettingsPopup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Proxy Settings";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ProxySettingsPopup_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void ProxySettingsPopup_Load(object sender, System.EventArgs e)
		{
			// Only the exact lowercase string "true" checks the box. Any other stored value, such
			// as "True" or an empty string, leaves it unchecked.
			chkUseProxy.Checked = SettingsHandler.GetSetting("UseProxy").Equals("true");
			txtHost.Text = SettingsHandler.GetSetting("ProxyHost");
			txtPort.Text = SettingsHandler.GetSetting("ProxyPort");
			txtUser.Text = SettingsHandler.GetSetting("ProxyUser");
			txtPass.Text = SettingsHandler.GetSetting("ProxyPass");
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Writes the same lowercase strings that Load compares against, so the checkbox state
			// survives a save and reload.
			if (chkUseProxy.Checked) 
			{
				SettingsHandler.SetSetting("UseProxy","true");
			}
			else 
			{
				SettingsHandler.SetSetting("UseProxy","false");
			}
			// The remaining values are stored exactly as typed, with no parsing, so an empty or
			// non-numeric port is saved unchanged.
			SettingsHandler.SetSetting("ProxyHost",txtHost.Text);
			SettingsHandler.SetSetting("ProxyPort",txtPort.Text);
			SettingsHandler.SetSetting("ProxyUser",txtUser.Text);
			SettingsHandler.SetSetting("ProxyPass",txtPass.Text);
			// Every setting is written before this line. Setting DialogResult on a modal form
			// hides it and returns OK to the caller of ShowDialog.
			this.DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Close on a modal form makes ShowDialog return Cancel.
			this.Close();
		}
	}
}
