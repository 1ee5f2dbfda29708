/*
 * A dialog that reads regions and their maps from an XML file beside the executable, lets the user
 * pick a region and then a map, and downloads the chosen map image over HTTP to show it scaled in
 * a picture box. Maps_Load binds the regions, and each region change re-reads the file through
 * GetMaps to build name/URL pairs for the map list. The shared loaded flag makes both selection
 * handlers skip their work while lists are being rebound in code. A context menu on the picture
 * saves, reloads, opens the URL in Internet Explorer, or clears it, and each network action first
 * checks connectivity.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using System.Data;
using System.Xml;

namespace WeatherGrabber
{
	public class Maps : System.Windows.Forms.Form
	{
		/// <summary>
		/// The leading backslash joins this name onto Application.StartupPath, which has no
		/// trailing separator, in the constructor.
		/// </summary>
		private const string FILENAME = "\\maps.xml";
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboRegion;
		private System.Windows.Forms.ComboBox comboMap;
		private System.Windows.Forms.PictureBox picBox;
		private string PATH;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel sbFileName;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem contextSave;
		private System.Windows.Forms.MenuItem contextRefresh;
		private System.Windows.Forms.MenuItem contextView;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem contextClear;
		/// <summary>
		/// False during startup and while the map list is rebound, so selection events raised by
		/// code do nothing.
		/// </summary>
		private bool loaded = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Maps()
		{

			InitializeComponent();
			PATH=Application.StartupPath+FILENAME;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.comboRegion = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.comboMap = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.picBox = new System.Windows.Forms.PictureBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.contextSave = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.contextRefresh = new System.Windows.Forms.MenuItem();
			this.contextView = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.contextClear = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.sbFileName = new System.Windows.Forms.StatusBarPanel();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sbFileName)).BeginInit();
			this.SuspendLayout();
			// 
			// comboRegion
			// 
			this.comboRegion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboRegion.Location = new System.Drawing.Point(16, 32);
			this.comboRegion.Name = "comboRegion";
			this.comboRegion.Size = new System.Drawing.Size(144, 21);
			this.comboRegion.TabIndex = 0;
			this.comboRegion.SelectedIndexChanged += new System.EventHandler(this.comboRegion_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Region:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.comboMap);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.comboRegion);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(448, 72);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Map Selector:";
			// 
			// comboMap
			// 
			this.comboMap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboMap.Enabled = false;
			this.comboMap.Location = new System.Drawing.Point(176, 32);
			this.comboMap.Name = "comboMap";
			this.comboMap.Size = new System.Drawing.Size(264, 21);
			this.comboMap.TabIndex = 3;
			this.comboMap.SelectedIndexChanged += new System.EventHandler(this.comboMap_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(176, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Map:";
			// 
			// picBox
			// 
			this.picBox.BackColor = System.Drawing.SystemColors.ControlDark;
			this.picBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBox.ContextMenu = this.contextMenu1;
			this.picBox.Location = new System.Drawing.Point(8, 88);
			this.picBox.Name = "picBox";
			this.picBox.Size = new System.Drawing.Size(450, 312);
			this.picBox.TabIndex = 3;
			this.picBox.TabStop = false;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.contextSave,
																						 this.menuItem1,
																						 this.contextRefresh,
																						 this.contextView,
																						 this.menuItem2,
																						 this.contextClear});
			// 
			// contextSave
			// 
			this.contextSave.Index = 0;
			this.contextSave.Text = "Save Picture";
			this.contextSave.Click += new System.EventHandler(this.contextSave_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// contextRefresh
			// 
			this.contextRefresh.Index = 2;
			this.contextRefresh.Text = "Refresh";
			this.contextRefresh.Click += new System.EventHandler(this.contextRefresh_Click);
			// 
			// contextView
			// 
			this.contextView.Index = 3;
			this.contextView.Text = "View in Browser";
			this.contextView.Click += new System.EventHandler(this.contextView_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			this.menuItem2.Text = "-";
			// 
			// contextClear
			// 
			this.contextClear.Index = 5;
			this.contextClear.Text = "Clear";
			this.contextClear.Click += new System.EventHandler(this.contextClear_Click);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 385);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.sbFileName});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(466, 22);
			this.statusBar.TabIndex = 4;
			// 
			// sbFileName
			// 
			this.sbFileName.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbFileName.Width = 450;
			// 
			// Maps
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(466, 407);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.picBox);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Maps";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Maps";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Maps_Closing);
			this.Load += new System.EventHandler(this.Maps_Load);
			this.Closed += new System.EventHandler(this.Maps_Closed);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sbFileName)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void Maps_Load(object sender, System.EventArgs e)
		{
			DataSet ds = new DataSet(); 
			ds.ReadXml(PATH); 
			// ReadXml infers tables from the file, and the first table supplies one row per
			// region; its name column is both shown and passed to GetMaps as the lookup key.
			comboRegion.DataSource = ds.Tables[0]; 
			comboRegion.DisplayMember="name"; 
			comboRegion.ValueMember="name"; 
			// loaded is still false here, so the region handler does nothing during binding; it is
			// called once loaded is set, to list the first region's maps.
			comboRegion.SelectedIndex=0; 
			loaded=true;
			comboRegion_SelectedIndexChanged(comboRegion, EventArgs.Empty);
			sbFileName.Text="Ready";
			ds.Dispose();
			ds=null;		
		}


		/// <summary>
		/// Clears the status text and the picture, then rebinds the map list; because loaded is
		/// false meanwhile, selecting index 0 downloads nothing, so a map appears only after the
		/// user picks one or refreshes.
		/// </summary>
		private void comboRegion_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(loaded==true)
			{
				loaded=false;
				sbFileName.Text=sbFileName.Text.Remove(0,sbFileName.Text.Length);
			
				if(picBox.Image != null)
					picBox.Image.Dispose();
				picBox.Image=null;
				// The binding must be removed before Items.Clear, since a bound ComboBox does not
				// allow its Items to be changed.
				comboMap.DataSource = null;
				comboMap.Items.Clear();
				comboMap.DataSource=GetMaps(comboRegion.SelectedValue.ToString());
				comboMap.DisplayMember="Name";
				comboMap.ValueMember="Url";
				// If the region has no maps the list is empty, and this assignment throws.
				comboMap.SelectedIndex=0;
				comboMap.Enabled=true;
				loaded=true;
			}
		}


		/// <summary>
		/// Reloads the whole file and takes the first region whose name attribute equals Location;
		/// if none matches, node stays null and the loop below throws. Each child of the region
		/// becomes one WeatherMap filled from its name and url elements, other elements are
		/// ignored, and a missing element leaves that field empty.
		/// </summary>
		private ArrayList GetMaps(string Location)
		{
			ArrayList rtnArray = new ArrayList(10);
			string xpath="/maps/region";
			XmlNode node=null;
			XmlDocument dom = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			dom.XmlResolver=null;
			dom.Load(PATH);
			foreach(XmlNode region in dom.SelectNodes(xpath))
			{
				if(region.Attributes["name"]!=null && region.Attributes["name"].Value==Location)
				{
					node=region;
					break;
				}
			}
			WeatherMap weatherMap;
			foreach(XmlNode map in node.ChildNodes)
			{
				weatherMap=new WeatherMap();
				foreach(XmlNode child in map.ChildNodes)
				{
					if(child.Name.Equals("name")==true)
						weatherMap.Name = child.InnerText;
					else if(child.Name.Equals("url")==true)
						weatherMap.Url=child.InnerText;				
					
				
				}
				rtnArray.Add(weatherMap);
			}
			dom=null;
			node=null;
			return rtnArray;
		}

		/// <summary>
		/// Stretches to the exact size without keeping the aspect ratio; for example, a 600x400
		/// source drawn at 450x304 is scaled 0.75 across and 0.76 down. The caller owns and
		/// disposes both bitmaps.
		/// </summary>
		Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight)
		{
			Bitmap newsize = new Bitmap(nWidth,nHeight);
			Graphics temp =Graphics.FromImage(newsize);
			temp.DrawImage(b,0,0,nWidth,nHeight);
			temp.Dispose();
			return newsize;
		}

		/// <summary>
		/// After a failed download the error is shown inside LoadPicture, and the status bar still
		/// shows the URL.
		/// </summary>
		private void comboMap_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(loaded==true)
			{
				if(IsInternetWorking()==false) //if no internet connection!!
				{
					MessageBox.Show("No internet connection detected","Not Connected",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				this.Cursor=Cursors.WaitCursor;
				LoadPicture();
				this.Cursor=Cursors.Default;
				sbFileName.Text=comboMap.SelectedValue.ToString();
			}
		}

		/// <summary>
		/// The old image is freed first, so a failed download leaves the box empty; the response is
		/// closed in finally whatever the outcome.
		/// </summary>
		private void LoadPicture()
		{
			if(picBox.Image != null)
				picBox.Image.Dispose();
			picBox.Image=null;
			WebResponse Resp = null;
			try
			{
				WebRequest Req = WebRequest.Create(comboMap.SelectedValue.ToString()); 
				Resp = Req.GetResponse();
				Bitmap bm = (Bitmap)Bitmap.FromStream(Resp.GetResponseStream()); 
				// The scaled copy is independent of the downloaded bitmap, which is why that one
				// can be disposed at once.
				picBox.Image=ResizeBitmap(bm,450,304);
				bm.Dispose();
				bm=null;
			}
			catch(Exception exp)
			{
				MessageBox.Show(exp.Message,"Error loading map",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			finally
			{
				if(Resp != null)
					Resp.Close();
			}
		}

		private void Maps_Closed(object sender, System.EventArgs e)
		{
			this.Dispose();	
		}

		private void contextSave_Click(object sender, System.EventArgs e)
		{
			if(picBox.Image == null)
				return;
			SaveFileDialog sFile = new SaveFileDialog();
			sFile.Filter="JPEG Images (*.jpg,*.jpeg)|*.jpg;*.jpeg|Gif Images (*.gif)|*.gif|Bitmaps (*.bmp)|*.bmp";
			if(sFile.ShowDialog()==DialogResult.OK)
			{
				string fileName=sFile.FileName;
				// The extension test ignores case; a name with an unlisted extension saves nothing.
				if(fileName.ToLower().EndsWith("jpg")==true || fileName.ToLower().EndsWith("jpeg")==true)
					picBox.Image.Save(fileName,System.Drawing.Imaging.ImageFormat.Jpeg);
				if(fileName.ToLower().EndsWith("gif")==true)
					picBox.Image.Save(fileName,System.Drawing.Imaging.ImageFormat.Gif);
				if(fileName.ToLower().EndsWith("bmp")==true)
					picBox.Image.Save(fileName,System.Drawing.Imaging.ImageFormat.Bmp);
			}
			sFile.Dispose();
			sFile=null;
		}

		/// <summary>
		/// Downloads the current URL again but, unlike the map handler, leaves the status text
		/// unchanged.
		/// </summary>
		private void contextRefresh_Click(object sender, System.EventArgs e)
		{
			if(IsInternetWorking()==false) //if no internet connection!!
			{
				MessageBox.Show("No internet connection detected","Not Connected",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			this.Cursor=Cursors.WaitCursor;
			LoadPicture();
			this.Cursor=Cursors.Default;
		}

		private void contextView_Click(object sender, System.EventArgs e)
		{
			if(IsInternetWorking()==false) //if no internet connection!!
			{
				MessageBox.Show("No internet connection detected","Not Connected",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			try
			{
				// The URL is passed as the command-line argument to iexplore; if the process
				// cannot start, the catch reports it.
				ProcessStartInfo startInfo = new ProcessStartInfo("iexplore",comboMap.SelectedValue.ToString());
				startInfo.WorkingDirectory = "C:\\";//set the startin dir as c:
				Process.Start(startInfo);
			}
			catch(Exception exp)
			{
				MessageBox.Show(exp.Message,"Error launching Internet Explorer",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}

		}

		private void contextClear_Click(object sender, System.EventArgs e)
		{
			if(picBox.Image != null)
				picBox.Image.Dispose();
			picBox.Image=null;
			sbFileName.Text="Ready";
		}

		private void Maps_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Sends a blocking request to a fixed site on the UI thread and treats any exception as no
		/// connection, so every download costs one extra request.
		/// </summary>
		bool IsInternetWorking()
		{
			bool bResult = false;
			Uri iRL = new Uri("http://www.microsoft.com");
			WebRequest iReq = WebRequest.Create(iRL);
			try
			{
				WebResponse iResp=iReq.GetResponse();
				iResp.Close();
				iReq=null;
				bResult=true;
			}
			catch
			{  
				iReq=null;
				bResult=false;
			}
			return bResult;
		}
	}

	/// <summary>
	/// Name and URL pair bound into comboMap, which shows Name and uses Url as the selected value.
	/// </summary>
	public class WeatherMap
	{
		private string name;
		private string url;
		public WeatherMap()
		{
			// Empty defaults mean a map element without a name or url binds as an empty string
			// rather than null.
			name=string.Empty;
			url=string.Empty;
		}

		public WeatherMap(string _name, string _url)
		{
			name=_name;
			url=_url;
		}

		public string Name
		{
			get { return name; }
			set { name=value; }
		}
		public string Url
		{
			get { return url; }
			set { url=value; }
		}
	}
}
