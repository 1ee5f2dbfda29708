/*
 * Lets the user choose the default location from the saved ones and add or delete locations.
 * BindLocations fills the combo box from LocationHandler's data set, showing CITY and keeping ID
 * as the value, then selects the saved default city. A user pick writes both city and id as the
 * new default. Add and Delete rebind the list and set Updated, which the owner can read and reset.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WeatherGrabber
{
	public class LocationSettingsCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox locBox;
		public System.Windows.Forms.ComboBox comboLocation;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays false while the list is bound, so the selection changes that binding raises write
		/// no settings.
		/// </summary>
		private bool done = false;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnAdd;
		private bool updated = false;

		public LocationSettingsCtrl()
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
			this.locBox = new System.Windows.Forms.GroupBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.comboLocation = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.locBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// locBox
			// 
			this.locBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.btnAdd,
                                                                           this.btnDelete,
                                                                           this.comboLocation,
                                                                           this.label1});
			this.locBox.Location = new System.Drawing.Point(8, 4);
			this.locBox.Name = "locBox";
			this.locBox.Size = new System.Drawing.Size(336, 172);
			this.locBox.TabIndex = 5;
			this.locBox.TabStop = false;
			this.locBox.Text = "Location Settings";
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(16, 72);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(96, 23);
			this.btnAdd.TabIndex = 4;
			this.btnAdd.Text = "Add Location";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(120, 72);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(96, 23);
			this.btnDelete.TabIndex = 3;
			this.btnDelete.Text = "Delete Location";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// comboLocation
			// 
			this.comboLocation.Location = new System.Drawing.Point(16, 40);
			this.comboLocation.Name = "comboLocation";
			this.comboLocation.Size = new System.Drawing.Size(312, 21);
			this.comboLocation.TabIndex = 1;
			this.comboLocation.SelectedIndexChanged += new System.EventHandler(this.comboLocation_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(308, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Default Location:";
			// 
			// LocationSettingsCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.locBox});
			this.Name = "LocationSettingsCtrl";
			this.Size = new System.Drawing.Size(352, 184);
			this.Load += new System.EventHandler(this.LocationSettingsCtrl_Load);
			this.locBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			AddLocation a = new AddLocation();

			// Only an OK result, which AddLocation sets once a location is stored, triggers a
			// rebind.
			if (a.ShowDialog(this) == DialogResult.OK) 
			{
				BindLocations();
				updated = true;
			}
			a.Dispose();
		}

		private void LocationSettingsCtrl_Load(object sender, System.EventArgs e)
		{
			BindLocations();
			done = true;
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// SelectedValue is the ID column of the chosen row, so the delete goes by id, not
				// by city name.
				LocationHandler.DeleteLocation(comboLocation.SelectedValue.ToString());
				BindLocations();
				updated = true;
			}
			catch (Exception exp) 
			{
				MessageBox.Show(exp.Message,"Error Deleting Location",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		private void BindLocations()
		{
			done = false;
			comboLocation.DataSource = LocationHandler.GetDataSet().Tables[0].DefaultView;
			comboLocation.DisplayMember="CITY";
			comboLocation.ValueMember="ID";

			// FindStringExact matches the whole city and returns -1 when no city matches, which
			// clears the selection.
			int i = comboLocation.FindStringExact(SettingsHandler.GetSetting("DefaultCity"));
			// After the default city is deleted, no row matches, so the box shows no selection
			// while the saved default still names that city.
			comboLocation.SelectedIndex = i;
			done = true;
		}

		private void comboLocation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (done) {
				// City and id are written together so they name the same location, as AddLocation
				// does when it sets the first default.
				SettingsHandler.SetSetting("DefaultCity",comboLocation.Text);
				SettingsHandler.SetSetting("DefaultID",comboLocation.SelectedValue.ToString());
			}
		}

		public bool Updated 
		{
			get 
			{
				return updated;
			}
			set 
			{
				updated = value;
			}
		}
	}
}
