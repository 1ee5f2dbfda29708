/*
 * Lets the user search for a place, pick one of the matches and store it as a saved location.
 * Search sends the typed text to a remote search service and reads its XML reply, filling the list
 * with match names and the parallel locID list with their ids, in the same order. Picking a row
 * copies its name and id into location and id and enables Add. Add stores that pair, makes it the
 * default when there is no default yet, and closes the dialog with OK. Both network actions first
 * check that a test request succeeds.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Net;

namespace WeatherGrabber
{
	public class AddLocation : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.TextBox txtSearch;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnAdd;
		private System.ComponentModel.Container components = null;
		private string location;
		private string id;
		/// <summary>
		/// Ids of the current search results, index for index with the rows of listBox1; created on
		/// Load.
		/// </summary>
		private ArrayList locID;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnProxy;

		public AddLocation()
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
			this.btnCancel = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnProxy = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.btnCancel,
                                                                              this.listBox1,
                                                                              this.btnSearch,
                                                                              this.txtSearch,
                                                                              this.label2,
                                                                              this.btnAdd,
                                                                              this.btnProxy});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(344, 184);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Add a Location";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(240, 152);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 23);
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// listBox1
			// 
			this.listBox1.Location = new System.Drawing.Point(8, 64);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(328, 82);
			this.listBox1.TabIndex = 12;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(240, 32);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(96, 23);
			this.btnSearch.TabIndex = 11;
			this.btnSearch.Text = "Search";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// txtSearch
			// 
			this.txtSearch.Location = new System.Drawing.Point(8, 32);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new System.Drawing.Size(224, 20);
			this.txtSearch.TabIndex = 10;
			this.txtSearch.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(192, 23);
			this.label2.TabIndex = 9;
			this.label2.Text = "Enter city or US zipcode to search";
			// 
			// btnAdd
			// 
			this.btnAdd.Enabled = false;
			this.btnAdd.Location = new System.Drawing.Point(136, 152);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(96, 23);
			this.btnAdd.TabIndex = 8;
			this.btnAdd.Text = "Add Location";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnProxy
			// 
			this.btnProxy.Location = new System.Drawing.Point(8, 152);
			this.btnProxy.Name = "btnProxy";
			this.btnProxy.Size = new System.Drawing.Size(96, 23);
			this.btnProxy.TabIndex = 14;
			this.btnProxy.Text = "Proxy Settings";
			this.btnProxy.Click += new System.EventHandler(this.btnProxy_Click);
			// 
			// AddLocation
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(362, 200);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.groupBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.Name = "AddLocation";
			this.Text = "Add Location";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AddLocation_Closing);
			this.Load += new System.EventHandler(this.AddLocation_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			if (!IsInternetWorking()) 
			{
				MessageBox.Show("No internet connection detected", "Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			XmlTextReader r = null;
			string uri = "http://xoap.weather.com/search/search?where=";

			this.Cursor = Cursors.WaitCursor;

			if (txtSearch.Text.Equals(String.Empty))
			{
				MessageBox.Show("You must input a location to search","Enter search string",MessageBoxButtons.OK,MessageBoxIcon.Error);
				txtSearch.Focus();
			}
			else
			{
				listBox1.Items.Clear();
				// Cleared together with the list so row indexes keep matching the ids of the new
				// search, and Add waits for a pick from it.
				locID.Clear();
				btnAdd.Enabled = false;
				// Escaping keeps spaces and symbols valid in the query, so "New York" is sent as
				// "New%20York".
				uri += Uri.EscapeDataString(txtSearch.Text);

				try 
				{
					r = new XmlTextReader(uri);
					r.DtdProcessing = DtdProcessing.Ignore;
					while (r.Read()) 
					{
						// Each loc element adds its id attribute, and the text inside it adds its
						// name. For two matches, locID and the list both get two entries, and row
						// 1 maps to the second id. The invalid-location text is also a text node
						// and is kept out of the list.
						if ((r.NodeType == XmlNodeType.Element) && (r.Name.Equals("loc")))
						{
							r.MoveToAttribute("id");
							locID.Add(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && (r.Value != "Invalid location provided"))
						{
							listBox1.Items.Add(r.Value);
						}
					}
				}
				catch (Exception exc) 
				{
					// A failed request or an unreadable reply is told as itself, and only once.
					MessageBox.Show(exc.Message, "Error searching locations", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					// The wait cursor is reset here because this return skips the reset at the
					// end.
					this.Cursor = Cursors.Default;
					return;
				}
				finally 
				{
					r.Close();
				}

				// An empty id list is treated as no matches, whatever else the reply held.
				if (locID.Count == 0) 
				{
					MessageBox.Show("Invalid location specified", "No Matches", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			this.Cursor = Cursors.Default;
		}

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing the list raises this with index -1, and a row past the last id has no id to
			// pair with. Both cases leave the current pick and the Add button unchanged.
			if (listBox1.SelectedIndex < 0 || listBox1.SelectedIndex >= locID.Count)
			{
				return;
			}
			location = listBox1.Text;
			id = (string)locID[listBox1.SelectedIndex];
			btnAdd.Enabled = true;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			if (!IsInternetWorking()) 
			{
				MessageBox.Show("No internet connection detected", "Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			try 
			{
				// add the location
				LocationHandler.AddLocation(location,id);

				// if this was the first location they added, set as default
				if (SettingsHandler.GetSetting("DefaultCity").Equals("none")) 
				{
					SettingsHandler.SetSetting("DefaultCity",location);
					SettingsHandler.SetSetting("DefaultID",id);
				}
				// Setting DialogResult closes the modal dialog and tells the caller that a
				// location was stored.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception exp) 
			{
				MessageBox.Show(exp.Message,"Error Adding Location",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}	

		private void AddLocation_Load(object sender, System.EventArgs e)
		{
			locID = new ArrayList(5);
		}	

		private void AddLocation_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}	

		private void btnProxy_Click(object sender, System.EventArgs e)
		{
			ProxySettingsPopup p = new ProxySettingsPopup();

			p.ShowDialog(this);
			p.Dispose();
			p = null;
		}	

		/// <summary>
		/// Returns true only if a request to a fixed web address gets a response; any exception
		/// from the request gives false.
		/// </summary>
		private bool IsInternetWorking()
		{
			bool val;
			Uri u = new Uri("http://www.microsoft.com");
			WebRequest wr = WebRequest.Create(u);

			try 
			{
				WebResponse wrt = wr.GetResponse();
				wrt.Close();
				wr = null;
				val=true;
			}
			catch 
			{
				wr = null;
				val = false;
			}

			return(val);
		}
	}
}
