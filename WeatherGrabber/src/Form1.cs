/*
 * Shows weather pages for a list of saved locations in an embedded web browser, keeps the
 * temperature drawn as a tray icon, and hides to the tray instead of exiting unless closeX is set.
 * The constructor loads settings and locations through the static SettingsHandler and
 * LocationHandler. It then builds a WeatherHandler on the default ID and seeds it with the last
 * location and the saved readings. Form1_Load picks a startup path and finally sets current, which
 * gates the location combo's change handler and names the view the refresh button downloads again.
 * Every download goes through wh, which writes HTML files that the browser then navigates to. The
 * tray icon is redrawn from saved settings or from wh. Settings and locations are saved only on a
 * close that runs with closeX true.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;

namespace WeatherGrabber
{
	/// <summary>
	/// Main runs this form as the application's message loop, so a close that is not cancelled ends
	/// the program.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		#region Private Variables
		/// <summary>
		/// Writes the forecast pages and holds the temperature and feels-like values that the tray
		/// icon shows. Its location changes through the Location property or SetLocation.
		/// </summary>
		private WeatherHandler wh;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuTray;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuView;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuFriend;
		private System.Windows.Forms.MenuItem menuWebsite;
		private System.Windows.Forms.MenuItem menuReadme;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblLocation;
		private System.Windows.Forms.Button btnRefreshAll;
		private System.Windows.Forms.Button btnRefreshCurrent;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.ComboBox comboLocation;
		private System.Windows.Forms.MenuItem menuSettings;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuAdd;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The interval is taken from the UpdateInterval setting in milliseconds, and each tick
		/// re-downloads the enabled views.
		/// </summary>
		public System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.StatusBarPanel panelLocation;
		private System.Windows.Forms.Button btnImages;
		private System.Windows.Forms.Button btnDetailed;
		private System.Windows.Forms.Button btn10Day;
		private System.Windows.Forms.Button btnHourly;
		private System.Windows.Forms.Button btnCurrent;
		/// <summary>
		/// ActiveX browser control whose Navigate takes four optional by-ref arguments after the
		/// address, all filled with the field o.
		/// </summary>
		private AxSHDocVw.AxWebBrowser browser;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.StatusBarPanel panelVersion;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// The startup folder, handed to both handlers and to WeatherHandler, and used for
		/// locations.xml when it is deleted on exit.
		/// </summary>
		private string path = System.Windows.Forms.Application.StartupPath;
		/// <summary>
		/// Holds the shown view: "", "cc", "tenday", "hourly" or "detailed". It stays empty until
		/// Form1_Load finishes.
		/// </summary>
		private string current = string.Empty;
		/// <summary>
		/// Mirrors whether timer1 has been started by this form.
		/// </summary>
		private bool timing = false;
		/// <summary>
		/// When true, closing exits and saves. When false, closing hides to the tray.
		/// </summary>
		private bool closeX = false;
		/// <summary>
		/// A shared value passed for every optional by-ref argument of Navigate.
		/// </summary>
		private object o = null;
		/// <summary>
		/// The pages WeatherHandler writes under the html folder beside the executable.
		/// </summary>
		private string CCpath = System.Windows.Forms.Application.StartupPath + @"\html\cc.html";
		/// <summary>
		/// Each view button shows one of these files and writes it only when the file is missing.
		/// </summary>
		private string TENpath = System.Windows.Forms.Application.StartupPath + @"\html\tenday.html";
		private string HRpath = System.Windows.Forms.Application.StartupPath + @"\html\hourly.html";
		private string DETpath = System.Windows.Forms.Application.StartupPath + @"\html\detailed.html";
		#endregion

		#region Constructor
		/// <summary>
		/// The handlers must be initialized with their file names before anything is loaded. A
		/// missing settings file is reported but startup continues. Any failure loading locations
		/// opens AddLocation. If the list is still empty, closeX is set so Form1_Load closes the
		/// form and Closing saves instead of hiding.
		/// </summary>
		public Form1()
		{
			// Must run first, because every control, including notifyIcon1 and the browser, is
			// created here and LoadToolTip needs the buttons.
			InitializeComponent();
			// Both handlers must know their file name and folder before any Load, Get or Set call
			// below.
			LocationHandler.Initialize("locations.xml", path);
			SettingsHandler.Initialize("settings.xml", path);
			try
			{
				// Only FileNotFoundException is handled here; any other exception from loading
				// settings leaves the constructor and Main.
				SettingsHandler.LoadSettings();
			}
			catch (System.IO.FileNotFoundException ex) 
			{
				MessageBox.Show(ex.Message, "Settings.xml not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			try 
			{
				// Any exception here, not just a missing file, is treated as having no locations.
				LocationHandler.LoadLocations();
			}
			catch (Exception e) 
			{
				MessageBox.Show(e.Message, "No locations detected", MessageBoxButtons.OK, MessageBoxIcon.Information);
				AddLocation a = new AddLocation();
				// Shown modally with this form as owner even though the form itself is not visible
				// yet.
				a.ShowDialog(this);
				a.Dispose();
				// An add that was cancelled or failed leaves the list empty, and Form1_Load then
				// closes at once.
				if (LocationHandler.IsEmpty()) 
				{
					MessageBox.Show("You have not added a location, Weather Grabber will not exit", "Location not added", MessageBoxButtons.OK, MessageBoxIcon.Error);
					closeX = true;
				}
				// After a first-run add, the last location falls back to the default ID so wh
				// starts on it.
				SettingsHandler.SetSetting("LastLoc", SettingsHandler.GetSetting("DefaultID"));
			}
			// DefaultID seeds the handler, and the next line moves it to the last viewed location,
			// which may differ.
			wh = new WeatherHandler(path, SettingsHandler.GetSetting("DefaultID"));
			wh.Location = SettingsHandler.GetSetting("LastLoc");
			// Seeding the saved readings gives the tray icon values before anything has been
			// downloaded.
			wh.SetTemp(SettingsHandler.GetSetting("LastTemp"));
			wh.SetFeelsLike(SettingsHandler.GetSetting("LastFeels"));
			// Runs after InitializeComponent because it attaches tips to the buttons created
			// there.
			LoadToolTip();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// The tray icon is disposed explicitly, which removes it from the notification area.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Runs before components.Dispose so the icon leaves the tray even while the form
				// is being torn down.
				notifyIcon1.Dispose();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Initialize form components
		/// <summary>
		/// Builds the menus, toolbar buttons, browser, status bar and tray icon, and wires every
		/// event handler in this class. The toolbar buttons use images 0 to 6 from imageList1, and
		/// the tray icon is made visible here before Load runs.
		/// </summary>
		private void InitializeComponent()
		{
			#region Declarations
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
	    this.mainMenu1 = new System.Windows.Forms.MainMenu();
	    this.menuFile = new System.Windows.Forms.MenuItem();
	    this.menuTray = new System.Windows.Forms.MenuItem();
	    this.menuItem14 = new System.Windows.Forms.MenuItem();
	    this.menuExit = new System.Windows.Forms.MenuItem();
	    this.menuView = new System.Windows.Forms.MenuItem();
	    this.menuAdd = new System.Windows.Forms.MenuItem();
	    this.menuSettings = new System.Windows.Forms.MenuItem();
	    this.menuHelp = new System.Windows.Forms.MenuItem();
	    this.menuFriend = new System.Windows.Forms.MenuItem();
	    this.menuWebsite = new System.Windows.Forms.MenuItem();
	    this.menuReadme = new System.Windows.Forms.MenuItem();
	    this.menuItem10 = new System.Windows.Forms.MenuItem();
	    this.menuAbout = new System.Windows.Forms.MenuItem();
	    this.groupBox1 = new System.Windows.Forms.GroupBox();
	    this.comboLocation = new System.Windows.Forms.ComboBox();
	    this.lblLocation = new System.Windows.Forms.Label();
	    this.btnRefreshCurrent = new System.Windows.Forms.Button();
	    this.imageList1 = new System.Windows.Forms.ImageList(this.components);
	    this.btnRefreshAll = new System.Windows.Forms.Button();
	    this.statusBar1 = new System.Windows.Forms.StatusBar();
	    this.panelLocation = new System.Windows.Forms.StatusBarPanel();
	    this.panelVersion = new System.Windows.Forms.StatusBarPanel();
	    this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
	    this.contextMenu1 = new System.Windows.Forms.ContextMenu();
	    this.menuItem1 = new System.Windows.Forms.MenuItem();
	    this.menuItem2 = new System.Windows.Forms.MenuItem();
	    this.menuItem4 = new System.Windows.Forms.MenuItem();
	    this.menuItem15 = new System.Windows.Forms.MenuItem();
	    this.menuItem3 = new System.Windows.Forms.MenuItem();
	    this.menuItem8 = new System.Windows.Forms.MenuItem();
	    this.menuItem5 = new System.Windows.Forms.MenuItem();
	    this.menuItem6 = new System.Windows.Forms.MenuItem();
	    this.menuItem7 = new System.Windows.Forms.MenuItem();
	    this.menuItem9 = new System.Windows.Forms.MenuItem();
	    this.menuItem11 = new System.Windows.Forms.MenuItem();
	    this.menuItem12 = new System.Windows.Forms.MenuItem();
	    this.menuItem13 = new System.Windows.Forms.MenuItem();
	    this.timer1 = new System.Windows.Forms.Timer(this.components);
	    this.btnImages = new System.Windows.Forms.Button();
	    this.btnDetailed = new System.Windows.Forms.Button();
	    this.btn10Day = new System.Windows.Forms.Button();
	    this.btnHourly = new System.Windows.Forms.Button();
	    this.btnCurrent = new System.Windows.Forms.Button();
	    this.groupBox4 = new System.Windows.Forms.GroupBox();
	    this.browser = new AxSHDocVw.AxWebBrowser();
	    this.panel1 = new System.Windows.Forms.Panel();
	    this.label1 = new System.Windows.Forms.Label();
	    this.groupBox1.SuspendLayout();
	    ((System.ComponentModel.ISupportInitialize)(this.panelLocation)).BeginInit();
	    ((System.ComponentModel.ISupportInitialize)(this.panelVersion)).BeginInit();
	    this.groupBox4.SuspendLayout();
	    ((System.ComponentModel.ISupportInitialize)(this.browser)).BeginInit();
	    this.panel1.SuspendLayout();
	    this.SuspendLayout();
	    // 
	    // mainMenu1
	    // 
	    this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
	                                                                            this.menuFile,
	                                                                            this.menuView,
	                                                                            this.menuHelp});
	    // 
	    // menuFile
	    // 
	    this.menuFile.Index = 0;
	    this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
	                                                                           this.menuTray,
	                                                                           this.menuItem14,
	                                                                           this.menuExit});
	    this.menuFile.Text = "File";
	    // 
	    // menuTray
	    // 
	    this.menuTray.Index = 0;
	    this.menuTray.Text = "Send to Tray";
	    this.menuTray.Click += new System.EventHandler(this.menuTray_Click);
	    // 
	    // menuItem14
	    // 
	    this.menuItem14.Index = 1;
	    this.menuItem14.Text = "-";
	    // 
	    // menuExit
	    // 
	    this.menuExit.Index = 2;
	    this.menuExit.Text = "Exit Program";
	    this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
	    // 
	    // menuView
	    // 
	    this.menuView.Index = 1;
	    this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
	                                                                           this.menuAdd,
	                                                                           this.menuSettings});
	    this.menuView.Text = "View";
	    // 
	    // menuAdd
	    // 
	    this.menuAdd.Index = 0;
	    this.menuAdd.Text = "Add Location";
	    this.menuAdd.Click += new System.EventHandler(this.menuAdd_Click);
	    // 
	    // menuSettings
	    // 
	    this.menuSettings.Index = 1;
	    this.menuSettings.Text = "Settings";
	    this.menuSettings.Click += new System.EventHandler(this.menuSettings_Click);
	    // 
	    // menuHelp
	    // 
	    this.menuHelp.Index = 2;
	    this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
	                                                                           this.menuFriend,
	                                                                           this.menuWebsite,
	                                                                           this.menuReadme,
	                                                                           this.menuItem10,
	                                                                           this.menuAbout});
	    this.menuHelp.Text = "Help";
	    // 
	    // menuFriend
	    // 
	    this.menuFriend.Index = 0;
	    this.menuFriend.Text = "Tell a Friend";
	    this.menuFriend.Click += new System.EventHandler(this.menuFriend_Click);
	    // 
	    // menuWebsite
	    // 
	    this.menuWebsite.Index = 1;
	    this.menuWebsite.Text = "Visit Website";
	    this.menuWebsite.Click += new System.EventHandler(this.menuWebsite_Click);
	    // 
	    // menuReadme
	    // 
	    this.menuReadme.Index = 2;
	    this.menuReadme.Text = "Open Readme";
	    this.menuReadme.Click += new System.EventHandler(this.menuReadme_Click);
	    // 
	    // menuItem10
	    // 
	    this.menuItem10.Index = 3;
	    this.menuItem10.Text = "-";
	    // 
	    // menuAbout
	    // 
	    this.menuAbout.Index = 4;
	    this.menuAbout.Text = "About";
	    this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
	    // 
	    // groupBox1
	    // 
	    this.groupBox1.Controls.Add(this.comboLocation);
	    this.groupBox1.Controls.Add(this.lblLocation);
	    this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
	    this.groupBox1.Location = new System.Drawing.Point(0, 0);
	    this.groupBox1.Name = "groupBox1";
	    this.groupBox1.Size = new System.Drawing.Size(424, 40);
	    this.groupBox1.TabIndex = 2;
	    this.groupBox1.TabStop = false;
	    // 
	    // comboLocation
	    // 
	    this.comboLocation.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
	      | System.Windows.Forms.AnchorStyles.Left) 
	      | System.Windows.Forms.AnchorStyles.Right);
	    this.comboLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	    this.comboLocation.Location = new System.Drawing.Point(144, 12);
	    this.comboLocation.Name = "comboLocation";
	    this.comboLocation.Size = new System.Drawing.Size(272, 21);
	    this.comboLocation.TabIndex = 1;
	    this.comboLocation.SelectedIndexChanged += new System.EventHandler(this.comboLocation_SelectedIndexChanged);
	    // 
	    // lblLocation
	    // 
	    this.lblLocation.Dock = System.Windows.Forms.DockStyle.Left;
	    this.lblLocation.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	    this.lblLocation.Location = new System.Drawing.Point(3, 16);
	    this.lblLocation.Name = "lblLocation";
	    this.lblLocation.Size = new System.Drawing.Size(141, 21);
	    this.lblLocation.TabIndex = 0;
	    this.lblLocation.Text = "Current Location:";
	    // 
	    // btnRefreshCurrent
	    // 
	    this.btnRefreshCurrent.BackColor = System.Drawing.Color.Gainsboro;
	    this.btnRefreshCurrent.ImageIndex = 6;
	    this.btnRefreshCurrent.ImageList = this.imageList1;
	    this.btnRefreshCurrent.Location = new System.Drawing.Point(248, 8);
	    this.btnRefreshCurrent.Name = "btnRefreshCurrent";
	    this.btnRefreshCurrent.Size = new System.Drawing.Size(48, 48);
	    this.btnRefreshCurrent.TabIndex = 3;
	    this.btnRefreshCurrent.Click += new System.EventHandler(this.btnRefreshCurrent_Click);
	    // 
	    // imageList1
	    // 
	    this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
	    this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
	    this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
	    this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
	    // 
	    // btnRefreshAll
	    // 
	    this.btnRefreshAll.BackColor = System.Drawing.Color.Gainsboro;
	    this.btnRefreshAll.ImageIndex = 5;
	    this.btnRefreshAll.ImageList = this.imageList1;
	    this.btnRefreshAll.Location = new System.Drawing.Point(296, 8);
	    this.btnRefreshAll.Name = "btnRefreshAll";
	    this.btnRefreshAll.Size = new System.Drawing.Size(48, 48);
	    this.btnRefreshAll.TabIndex = 2;
	    this.btnRefreshAll.Click += new System.EventHandler(this.btnRefreshAll_Click);
	    // 
	    // statusBar1
	    // 
	    this.statusBar1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	    this.statusBar1.Location = new System.Drawing.Point(0, 481);
	    this.statusBar1.Name = "statusBar1";
	    this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
	                                                                                this.panelLocation,
	                                                                                this.panelVersion});
	    this.statusBar1.ShowPanels = true;
	    this.statusBar1.Size = new System.Drawing.Size(424, 24);
	    this.statusBar1.TabIndex = 6;
	    // 
	    // panelLocation
	    // 
	    this.panelLocation.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
	    this.panelLocation.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
	    this.panelLocation.ToolTipText = "Current Location";
	    this.panelLocation.Width = 255;
	    // 
	    // panelVersion
	    // 
	    this.panelVersion.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
	    this.panelVersion.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
	    this.panelVersion.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
	    this.panelVersion.Text = "Weather Grabber v1.0.0";
	    this.panelVersion.ToolTipText = "Weather Grabber v1.0.0";
	    this.panelVersion.Width = 153;
	    // 
	    // notifyIcon1
	    // 
	    this.notifyIcon1.ContextMenu = this.contextMenu1;
	    this.notifyIcon1.Text = "";
	    this.notifyIcon1.Visible = true;
	    this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
	    // 
	    // contextMenu1
	    // 
	    this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
	                                                                               this.menuItem1,
	                                                                               this.menuItem2,
	                                                                               this.menuItem4,
	                                                                               this.menuItem15,
	                                                                               this.menuItem3,
	                                                                               this.menuItem8,
	                                                                               this.menuItem5,
	                                                                               this.menuItem6,
	                                                                               this.menuItem7,
	                                                                               this.menuItem9,
	                                                                               this.menuItem11,
	                                                                               this.menuItem12,
	                                                                               this.menuItem13});
	    // 
	    // menuItem1
	    // 
	    this.menuItem1.Index = 0;
	    this.menuItem1.Text = "Open Weather Grabber";
	    this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
	    // 
	    // menuItem2
	    // 
	    this.menuItem2.Index = 1;
	    this.menuItem2.Text = "-";
	    // 
	    // menuItem4
	    // 
	    this.menuItem4.Index = 2;
	    this.menuItem4.Text = "Refresh All Forecasts";
	    this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
	    // 
	    // menuItem15
	    // 
	    this.menuItem15.Index = 3;
	    this.menuItem15.Text = "View Maps";
	    this.menuItem15.Click += new System.EventHandler(this.menuItem15_Click);
	    // 
	    // menuItem3
	    // 
	    this.menuItem3.Index = 4;
	    this.menuItem3.Text = "Add New Location";
	    this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
	    // 
	    // menuItem8
	    // 
	    this.menuItem8.Index = 5;
	    this.menuItem8.Text = "Settings";
	    this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
	    // 
	    // menuItem5
	    // 
	    this.menuItem5.Index = 6;
	    this.menuItem5.Text = "-";
	    // 
	    // menuItem6
	    // 
	    this.menuItem6.Index = 7;
	    this.menuItem6.Text = "About";
	    this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
	    // 
	    // menuItem7
	    // 
	    this.menuItem7.Index = 8;
	    this.menuItem7.Text = "View Readme";
	    this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
	    // 
	    // menuItem9
	    // 
	    this.menuItem9.Index = 9;
	    this.menuItem9.Text = "-";
	    // 
	    // menuItem11
	    // 
	    this.menuItem11.Index = 10;
	    this.menuItem11.Text = "Visit BriteRia.com";
	    this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
	    // 
	    // menuItem12
	    // 
	    this.menuItem12.Index = 11;
	    this.menuItem12.Text = "-";
	    // 
	    // menuItem13
	    // 
	    this.menuItem13.Index = 12;
	    this.menuItem13.Text = "Exit Program";
	    this.menuItem13.Click += new System.EventHandler(this.menuItem13_Click);
	    // 
	    // timer1
	    // 
	    this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
	    // 
	    // btnImages
	    // 
	    this.btnImages.BackColor = System.Drawing.Color.Gainsboro;
	    this.btnImages.Cursor = System.Windows.Forms.Cursors.Hand;
	    this.btnImages.ImageIndex = 4;
	    this.btnImages.ImageList = this.imageList1;
	    this.btnImages.Location = new System.Drawing.Point(200, 8);
	    this.btnImages.Name = "btnImages";
	    this.btnImages.Size = new System.Drawing.Size(48, 48);
	    this.btnImages.TabIndex = 4;
	    this.btnImages.Click += new System.EventHandler(this.btnImages_Click);
	    // 
	    // btnDetailed
	    // 
	    this.btnDetailed.BackColor = System.Drawing.Color.Gainsboro;
	    this.btnDetailed.Cursor = System.Windows.Forms.Cursors.Hand;
	    this.btnDetailed.ImageIndex = 3;
	    this.btnDetailed.ImageList = this.imageList1;
	    this.btnDetailed.Location = new System.Drawing.Point(152, 8);
	    this.btnDetailed.Name = "btnDetailed";
	    this.btnDetailed.Size = new System.Drawing.Size(48, 48);
	    this.btnDetailed.TabIndex = 3;
	    this.btnDetailed.Click += new System.EventHandler(this.btnDetailed_Click);
	    // 
	    // btn10Day
	    // 
	    this.btn10Day.BackColor = System.Drawing.Color.Gainsboro;
	    this.btn10Day.Cursor = System.Windows.Forms.Cursors.Hand;
	    this.btn10Day.ImageIndex = 2;
	    this.btn10Day.ImageList = this.imageList1;
	    this.btn10Day.Location = new System.Drawing.Point(104, 8);
	    this.btn10Day.Name = "btn10Day";
	    this.btn10Day.Size = new System.Drawing.Size(48, 48);
	    this.btn10Day.TabIndex = 2;
	    this.btn10Day.Click += new System.EventHandler(this.btn10Day_Click);
	    // 
	    // btnHourly
	    // 
	    this.btnHourly.BackColor = System.Drawing.Color.Gainsboro;
	    this.btnHourly.Cursor = System.Windows.Forms.Cursors.Hand;
	    this.btnHourly.ImageIndex = 1;
	    this.btnHourly.ImageList = this.imageList1;
	    this.btnHourly.Location = new System.Drawing.Point(56, 8);
	    this.btnHourly.Name = "btnHourly";
	    this.btnHourly.Size = new System.Drawing.Size(48, 48);
	    this.btnHourly.TabIndex = 1;
	    this.btnHourly.Click += new System.EventHandler(this.btnHourly_Click);
	    // 
	    // btnCurrent
	    // 
	    this.btnCurrent.BackColor = System.Drawing.Color.Gainsboro;
	    this.btnCurrent.Cursor = System.Windows.Forms.Cursors.Hand;
	    this.btnCurrent.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;	    
	    this.btnCurrent.ImageIndex = 0;
	    this.btnCurrent.ImageList = this.imageList1;
	    this.btnCurrent.Location = new System.Drawing.Point(8, 8);
	    this.btnCurrent.Name = "btnCurrent";
	    this.btnCurrent.Size = new System.Drawing.Size(48, 48);
	    this.btnCurrent.TabIndex = 0;
      this.btnCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
	    this.btnCurrent.Click += new System.EventHandler(this.btnCurrent_Click);
	    // 
	    // groupBox4
	    // 
	    this.groupBox4.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
	      | System.Windows.Forms.AnchorStyles.Left) 
	      | System.Windows.Forms.AnchorStyles.Right);
	    this.groupBox4.Controls.Add(this.browser);
	    this.groupBox4.Location = new System.Drawing.Point(0, 120);
	    this.groupBox4.Name = "groupBox4";
	    this.groupBox4.Size = new System.Drawing.Size(424, 360);
	    this.groupBox4.TabIndex = 9;
	    this.groupBox4.TabStop = false;
	    // 
	    // browser
	    // 
	    this.browser.ContainingControl = this;
	    this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
	    this.browser.Enabled = true;
	    this.browser.Location = new System.Drawing.Point(3, 16);
	    this.browser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("browser.OcxState")));
	    this.browser.Size = new System.Drawing.Size(418, 341);
	    this.browser.TabIndex = 0;
	    // 
	    // panel1
	    // 
	    this.panel1.BackColor = System.Drawing.SystemColors.Control;
	    this.panel1.Controls.Add(this.btnImages);
	    this.panel1.Controls.Add(this.btnRefreshCurrent);
	    this.panel1.Controls.Add(this.btnRefreshAll);
	    this.panel1.Controls.Add(this.btnDetailed);
	    this.panel1.Controls.Add(this.btn10Day);
	    this.panel1.Controls.Add(this.btnHourly);
	    this.panel1.Controls.Add(this.btnCurrent);
	    this.panel1.Location = new System.Drawing.Point(0, 40);
	    this.panel1.Name = "panel1";
	    this.panel1.Size = new System.Drawing.Size(352, 56);
	    this.panel1.TabIndex = 10;
	    // 
	    // label1
	    // 
	    this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
	    this.label1.BackColor = System.Drawing.SystemColors.ActiveCaption;
	    this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
	    this.label1.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	    this.label1.ForeColor = System.Drawing.Color.White;
	    this.label1.Location = new System.Drawing.Point(0, 99);
	    this.label1.Name = "label1";
	    this.label1.Size = new System.Drawing.Size(424, 24);
	    this.label1.TabIndex = 11;
	    this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	    // 
	    // Form1
	    // 
	    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	    this.ClientSize = new System.Drawing.Size(424, 505);
	    this.Controls.Add(this.label1);
	    this.Controls.Add(this.panel1);
	    this.Controls.Add(this.groupBox4);
	    this.Controls.Add(this.statusBar1);
	    this.Controls.Add(this.groupBox1);
	    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
	    this.Menu = this.mainMenu1;
	    this.Name = "Form1";
	    this.Text = "Weather Grabber";
	    this.Resize += new System.EventHandler(this.Form1_Resize);
	    this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
	    this.Load += new System.EventHandler(this.Form1_Load);
	    this.Closed += new System.EventHandler(this.Form1_Closed);
	    this.groupBox1.ResumeLayout(false);
	    ((System.ComponentModel.ISupportInitialize)(this.panelLocation)).EndInit();
	    ((System.ComponentModel.ISupportInitialize)(this.panelVersion)).EndInit();
	    this.groupBox4.ResumeLayout(false);
	    ((System.ComponentModel.ISupportInitialize)(this.browser)).EndInit();
	    this.panel1.ResumeLayout(false);
	    this.ResumeLayout(false);
			#endregion
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// STAThread on Main is required for the ActiveX browser and the COM-based dialogs; Run
			// returns once the form has closed.
			Application.Run(new Form1());
		}

		#region Unmanaged code.
		/// <summary>
		/// Frees the icon handle that Bitmap.GetHicon creates in SetTrayIconText.
		/// </summary>
		[DllImport("user32.dll")]
		static extern bool DestroyIcon(IntPtr hIcon); // Used to free the icon handle, prevent memory leakage
		#endregion

		#region Form Evnets

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// closeX can be true here only from the constructor's empty-location case. Close then
			// runs Form1_Closing with closeX true, so it saves and returns.
			if (closeX) 
			{
				Close();
				return;
			}
			// Binding happens while current is still empty, so the selection change it raises
			// downloads nothing.
			LoadComboBox();
			// When offline, the form still loads its settings and marks the tray with "X". current
			// is set to "cc" so later location changes try to update.
			if (!IsInternetWorking()) 
			{
				MessageBox.Show("No internet connection detected", "Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Still applies MinStartup, KeepTop and CloseX, so those hold even offline.
				LoadSettings();
				SetTrayIconText("X", "No internet connection found");
				panelLocation.Text = comboLocation.Text;
				current = "cc";
				label1.Text = "Not connected to internet";
				return;
			}
				
			// There are three startup paths. UpdateStartup downloads every enabled view. Otherwise
			// a cached cc.html is shown and the tray uses the saved LastTemp and LastFeels. If
			// there is no cache, cc.html is written first and the tray reads the fresh values.
			if (SettingsHandler.GetSetting("UpdateStartup").Equals("true")) 
			{
				// The download runs on the UI thread, and the wait cursor is the only feedback
				// while it blocks.
				Cursor = Cursors.WaitCursor;
				UpdateWeather();
				UpdateTrayIcon(true);
				Cursor = Cursors.Default;
			} 
			else if (System.IO.File.Exists(CCpath))
			{
				// false makes the tray read the saved LastTemp and LastFeels, because wh has
				// downloaded nothing.
				browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
				UpdateTrayIcon(false);
			}
			else 
			{
				// The file must exist before Navigate, and writing it also fills wh, so the tray
				// can refresh from it.
				wh.WriteCC();
				UpdateTrayIcon(true);
				browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
			}
			// A non-empty current marks that startup has finished.
			// comboLocation_SelectedIndexChanged ignores changes while it is empty, so binding and
			// selecting in LoadComboBox during Load does not start a download.
			current = "cc";
			// Runs after the page is shown. A MinStartup of "true" sets Minimized, which fires
			// Form1_Resize and hides the form.
			LoadSettings();
			// Starts the timer only when UpdateAuto is "true" and it is not already running.
			CheckTimer();
			panelLocation.Text = comboLocation.Text;
			label1.Text = "Current Conditions";
		}

		/// <summary>
		/// Closing is cancelled unless closeX is true, so the window X, File &gt; Exit and any
		/// plain Close() only hide the form. Settings and locations are saved only on a real exit.
		/// If the location list is empty at that point, locations.xml is deleted and DefaultCity
		/// and DefaultID are reset to "none".
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!closeX) 
			{
				// Leaves the form Minimized, the only state from which the tray double-click
				// restores it.
				Hide();
				WindowState = FormWindowState.Minimized;
				e.Cancel = true;
				return;
			} 
			else 
			{
				if (LocationHandler.IsEmpty()) 
				{
					// File.Delete does not throw when the file is already absent.
					System.IO.File.Delete(path + @"\locations.xml");
					SettingsHandler.SetSetting("DefaultCity", "none");
					SettingsHandler.SetSetting("DefaultID", "none");
				}
				// Runs after the reset above, so DefaultCity and DefaultID are saved as "none".
				SettingsHandler.SaveSettings();
				LocationHandler.SaveLocations();
			}
		}


		/// <summary>
		/// A minimized form is hidden from the taskbar. It is restored only from the tray icon or
		/// its menu.
		/// </summary>
		private void Form1_Resize(object sender, System.EventArgs e)
		{
			// Also reached when LoadSettings or a tray-hide sets Minimized, so every path to
			// minimized ends hidden.
			if (WindowState == FormWindowState.Minimized) 
			{
				Hide();
			}
		}

		private void Form1_Closed(object sender, System.EventArgs e)
		{
			
		}
		#endregion

		#region Event Handlers
		#region Button Evnets
		
		/// <summary>
		/// A cached page is shown if it exists. It is generated only when missing, and the refresh
		/// buttons are what rewrite it.
		/// </summary>
		private void btnCurrent_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			if (System.IO.File.Exists(CCpath)) 
			{
				browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
			}
			else 
			{
				wh.WriteCC();
				browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
			}
			Cursor = Cursors.Default;	
			label1.Text = "Current Conditions";
			// current records the view so the refresh-current button knows which page to download
			// again; the other three view buttons follow the same pattern.
			current = "cc";
		}

		private void btn10Day_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			if (System.IO.File.Exists(TENpath)) 
			{
				browser.Navigate(TENpath, ref o, ref o, ref o, ref o);
			}
			else 
			{
				wh.WriteTenday();
				browser.Navigate(TENpath, ref o, ref o, ref o, ref o);
			}
			Cursor = Cursors.Default;	
			label1.Text = "Tenday Forecast";
			current = "tenday";
		}

		private void btnHourly_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			if (System.IO.File.Exists(HRpath)) 
			{
				browser.Navigate(HRpath, ref o, ref o, ref o, ref o);
			}
			else 
			{
				wh.WriteHourly();
				browser.Navigate(HRpath, ref o, ref o, ref o, ref o);
			}
			Cursor = Cursors.Default;	
			label1.Text = "Hourly Forecast";
			current = "hourly";
		}

		private void btnDetailed_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			if (System.IO.File.Exists(DETpath)) 
			{
				browser.Navigate(DETpath, ref o, ref o, ref o, ref o);
			}
			else 
			{
				wh.WriteDetailed();
				browser.Navigate(DETpath, ref o, ref o, ref o, ref o);
			}
			Cursor = Cursors.Default;	
			label1.Text = "Detailed Forecast";
			current = "detailed";
		}

		private void btnImages_Click(object sender, System.EventArgs e)
		{
			// Modal, so the form waits until the maps dialog closes, and the dialog is disposed
			// right after.
			Maps m = new Maps();
			m.ShowDialog(this);
			m.Dispose();
			m = null;
		}

		private void btnRefreshAll_Click(object sender, System.EventArgs e)
		{
			// UpdateWeather checks the connection again, so an offline state is caught before the
			// wait cursor is set.
			if (!IsInternetWorking()) 
			{
				MessageBox.Show("No internet connection detected", "Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				label1.Text = "Not connected to internet";
				return;
			}
				
			Cursor = Cursors.WaitCursor;
			UpdateWeather();
			MessageBox.Show("Finished updating forecasts", "Update Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
			browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
			// true redraws the icon from wh, which now holds the fresh readings.
			UpdateTrayIcon(true);
			Cursor = Cursors.Default;	
			label1.Text = "Current Conditions";
		}

		/// <summary>
		/// Only the view named by current is downloaded again. The tray icon is always redrawn from
		/// wh afterwards.
		/// </summary>
		private void btnRefreshCurrent_Click(object sender, System.EventArgs e)
		{
			if (!IsInternetWorking()) 
			{
				MessageBox.Show("No internet connection detected", "Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				label1.Text = "Not connected to internet";
				return;
			}
				
			Cursor = Cursors.WaitCursor;
			// Exactly one branch matches a non-empty current; an empty current matches none, and
			// then only the tray icon is redrawn.
			if (current == "cc") 
			{
				wh.WriteCC();
				browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
			}
			if (current == "tenday") 
			{
				wh.WriteTenday();
				browser.Navigate(TENpath, ref o, ref o, ref o, ref o);
			}
			if (current == "hourly") 
			{
				wh.WriteHourly();
				browser.Navigate(HRpath, ref o, ref o, ref o, ref o);
			}
			if (current == "detailed") 
			{
				wh.WriteDetailed();
				browser.Navigate(DETpath, ref o, ref o, ref o, ref o);
			}
			UpdateTrayIcon(true);
			Cursor = Cursors.Default;	
		}

		#endregion

		/// <summary>
		/// Restores only from the minimized state that tray-hiding sets.
		/// </summary>
		private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized) 
			{
				Show();
				WindowState = FormWindowState.Normal;
			}
		}
		
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// The update runs on the UI thread, and when offline UpdateWeather shows a message box
			// from the timer.
			Cursor = Cursors.WaitCursor;
			UpdateWeather();			
			Cursor = Cursors.Default;
			// Writes an entry under the source name "Weather Grabber" to the Windows event log
			// after each timed update.
			System.Diagnostics.EventLog.WriteEntry("Weather Grabber", "Auto updated weather at " + DateTime.Now.ToString());
		}

		#region Control Events
		
		/// <summary>
		/// Runs on every selection change, including the one LoadComboBox causes by setting
		/// SelectedIndex. SelectedValue is the ID column because ValueMember is "ID"; it is null when
		/// no place is selected, and then nothing is fetched.
		/// </summary>
		private void comboLocation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!current.Equals(string.Empty) && comboLocation.SelectedValue != null) // If Weather Grabber is running, update weather
			{
				if (!IsInternetWorking()) 
				{
					MessageBox.Show("No internet connection detected", "Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					label1.Text = "Not connected to internet";
					return;
				}
				
				Cursor = Cursors.WaitCursor;
				// Passes the ID column value as a string, and UpdateWeather then downloads every
				// enabled view for that place.
				wh.SetLocation(comboLocation.SelectedValue.ToString());
				UpdateWeather();
				browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
				UpdateTrayIcon(true);
				Cursor = Cursors.Default;
				// Updates the status bar only after a successful fetch; an offline early return
				// leaves the old name.
				panelLocation.Text = comboLocation.Text;
			}
		}
		#region Open Website
		private void openSite() 
		{
			try
			{
				// Starts Internet Explorer on a fixed web address, and failures to launch are
				// reported, not thrown.
				System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("iexplore", "http://www.briteria.com");
				psi.WorkingDirectory = "C:\\";
				System.Diagnostics.Process.Start(psi);
			}
			catch (Exception exc) 
			{
				MessageBox.Show(exc.Message, "Error launching Internet Explorer", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}			
		}
		#endregion
		#endregion
		#region Tray Menu Events
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Restores whatever the state is, unlike the tray double-click, which acts only when
			// the form is minimized.
			Show();
			WindowState = FormWindowState.Normal;
		}

		/// <summary>
		/// Setting closeX first turns this Close into a real exit.
		/// </summary>
		private void menuItem13_Click(object sender, System.EventArgs e)
		{
			closeX = true;
			Close();
		}

		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			openSite();
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			// Unlike the main-menu Settings handler, this one does not reload the combo or reapply
			// KeepTop and CloseX.
			Form s = new Settings();
			s.ShowDialog(this);
			
			CheckTimer();
			UpdateTrayIcon(true);
			if (SettingsHandler.GetSetting("UpdateAuto").Equals("true")) 
			{
				if (!timing) 
				{
					// A non-integer UpdateInterval makes int.Parse throw here.
					timer1.Interval = int.Parse(SettingsHandler.GetSetting("UpdateInterval"));
					timer1.Enabled = true;
					timer1.Start();
					timing = true;
				} 
				else 
				{
					timer1.Interval = int.Parse(SettingsHandler.GetSetting("UpdateInterval"));
					timer1.Stop();
					timer1.Start();
				}
			}
			else if (SettingsHandler.GetSetting("UpdateAuto").Equals("false")  && timing) 
			{
				timer1.Stop();
				timer1.Enabled = false;
				timing = false;
			}

			s.Dispose();
			s = null;
		}
		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			// UpdateWeather checks the connection itself, then the form is shown on current
			// conditions.
			UpdateWeather();
			browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
			Show();
			WindowState = FormWindowState.Normal;
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			AddLocation a = new AddLocation();
			if (a.ShowDialog(this) == DialogResult.OK) 
			{
				// Rebinding resets the selection to DefaultCity. After startup, current is
				// non-empty, so the change handler may download for that place.
				LoadComboBox();
			}
			a.Dispose();
			a = null;
		}

		private void menuItem15_Click(object sender, System.EventArgs e)
		{
			Maps m = new Maps();
			m.ShowDialog(this);
			m.Dispose();
			m = null;
		}
		#endregion
		#region Main Menu Events
		private void menuAdd_Click(object sender, System.EventArgs e)
		{
			AddLocation a = new AddLocation();
			if (a.ShowDialog(this) == DialogResult.OK) 
			{
				// Rebinds the list without selecting DefaultCity, so the resulting selection
				// change can also trigger a download.
				comboLocation.DataSource = LocationHandler.GetDataSet().Tables[0].DefaultView;
				comboLocation.DisplayMember = "CITY";
				comboLocation.ValueMember = "ID";
			}
			a.Dispose();
			a = null;
		}

		/// <summary>
		/// CheckTimer runs first and may already have started the timer, in which case timing is
		/// true and the else branch just restarts it. Stop then Start makes the new interval count
		/// from now. UpdateInterval is in milliseconds and must parse to a positive int.
		/// </summary>
		private void menuSettings_Click(object sender, System.EventArgs e)
		{
			Settings s = new Settings();
			s.ShowDialog(this);

			CheckTimer();
			UpdateTrayIcon(true);
			// WasUpdated comes from the settings dialog and decides whether the location list is
			// rebound.
			if (s.WasUpdated) 
			{
				LoadComboBox();
			}
			if (SettingsHandler.GetSetting("UpdateAuto").Equals("true")) 
			{
				if (!timing) 
				{
					timer1.Interval = int.Parse(SettingsHandler.GetSetting("UpdateInterval"));
					timer1.Enabled = true;
					timer1.Start();
					timing = true;
				} 
				else 
				{
					timer1.Interval = int.Parse(SettingsHandler.GetSetting("UpdateInterval"));
					timer1.Stop();
					timer1.Start();
				}
			}
			else if (SettingsHandler.GetSetting("UpdateAuto").Equals("false")  && timing) 
			{
				timer1.Stop();
				timer1.Enabled = false;
				timing = false;
			}
			s.Dispose();
			s = null;
			// Applied at once, so a changed KeepTop takes effect without a restart.
			if (SettingsHandler.GetSetting("KeepTop").Equals("true")) 
			{
				this.TopMost = true;
			}
			else 
			{
				this.TopMost = false;
			}
			// This setting decides whether the window X really exits or only sends the program to
			// the tray.
			if (SettingsHandler.GetSetting("CloseX").Equals("true")) 
			{
				closeX = true;
			}
			else 
			{
				closeX = false;
			}
		}

		/// <summary>
		/// This goes through Form1_Closing, so it only hides unless closeX is already true.
		/// </summary>
		private void menuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menuTray_Click(object sender, System.EventArgs e)
		{
			// Minimized is set so the tray icon's double-click can restore the form.
			Hide();
			WindowState = FormWindowState.Minimized;
		}

		private void menuWebsite_Click(object sender, System.EventArgs e)
		{
			openSite();		
		}

		private void menuFriend_Click(object sender, System.EventArgs e)
		{
			string emailTo = string.Empty;
			string subject = "Weather Grabber";
			string body = "Take a look at Weather Grabber from Briteria.com.  Get your updated weather forecasts on your desktop!";
			// The recipient is empty, so the mail client opens with a blank To field and this
			// subject and body.
			string mailLink = string.Format("mailto:{0}?subject={1}&body={2}",emailTo,subject,body);
			try 
			{
				// Starting a mailto address hands it to the system's registered mail handler.
				System.Diagnostics.Process.Start(mailLink);

			}
			catch (Exception exc) 
			{
				MessageBox.Show(exc.Message, "Error launching default mail client", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			About a = new About();
			// Shown modeless and not disposed here, unlike the main-menu About, which is modal and
			// disposed.
			a.Show();		
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			About a = new About();
			a.ShowDialog(this);
			a.Dispose();
			a = null;		
		}

		private void menuReadme_Click(object sender, System.EventArgs e)
		{
			readReadme();
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			readReadme();
		}

		#endregion
		#region WndProc for system shutdown
		/// <summary>
		/// Windows sends WM_QUERYENDSESSION (17) before logoff or shutdown. closeX is set first, so
		/// the Closing that the base handler raises saves and lets the session end instead of
		/// cancelling and hiding to the tray, which would refuse the shutdown and leave settings
		/// unsaved.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			const int WM_QUERYENDSESSION = 17;
			switch (m.Msg)
			{
				case WM_QUERYENDSESSION:
					closeX = true;
					base.WndProc(ref m);
					// With closeX now true, this Close runs the saving branch of Form1_Closing.
					this.Close();
		      return;
			}
			// Every other message gets the default handling.
			base.WndProc(ref m);
		}
		#endregion
		#endregion

		#region Functions
		#region Check Internet Connection
		/// <summary>
		/// Any exception from the request counts as offline. The request runs on the UI thread, so
		/// the form stalls until it answers or times out.
		/// </summary>
		private bool IsInternetWorking() 
		{
			bool ret;					
			// Any fixed reachable address works. Success means only that a response arrived before
			// the request timed out.
			System.Uri Url = new System.Uri("http://www.microsoft.com");
			System.Net.WebRequest WebReq = System.Net.WebRequest.Create(Url);
			try
			{
				// GetResponse also throws on error HTTP statuses, so a server error counts as
				// offline.
				System.Net.WebResponse Resp = WebReq.GetResponse();
				// Closing the response releases the connection.
				Resp.Close();
				WebReq = null;
				ret = true;
			}
			catch
			{
				WebReq = null;
				ret = false;
			}
			return ret;	
		}
		#endregion
		#region Open Wordpad for README.RTF
		/// <summary>
		/// readme.rtf is resolved against the startup folder through WorkingDirectory.
		/// </summary>
		private void readReadme()
		{
			try
			{
				// Starts WordPad with a relative file name, so the startup folder set on the next
				// line decides which readme opens.
				System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("wordpad", "readme.rtf");
				psi.WorkingDirectory = System.Windows.Forms.Application.StartupPath;
				System.Diagnostics.Process.Start(psi);
			}
			catch (Exception exc) 
			{
				MessageBox.Show(exc.Message, "Error launching wordpad", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}		
		}
		#endregion
		#region Check Timer
		/// <summary>
		/// This only ever starts the timer. Stopping it is left to the settings handlers, and
		/// timing records whether it has been started.
		/// </summary>
		private void CheckTimer() 
		{
			if (SettingsHandler.GetSetting("UpdateAuto").Equals("true") && !timing) 
			{
				// UpdateInterval must parse to a positive int, or this line throws.
				timer1.Interval = int.Parse(SettingsHandler.GetSetting("UpdateInterval"));
				timer1.Enabled = true;
				timer1.Start();
				timing = true;
			}
		}
		#endregion
		#region Load ToolTips
		private void LoadToolTip()
		{
			System.Windows.Forms.ToolTip tool = new ToolTip();
			// Delays are in milliseconds. ShowAlways shows tips even when the form is not the
			// active window.
			tool.AutoPopDelay = 5000;
			tool.InitialDelay = 700;
			tool.ReshowDelay = 500;
			tool.ShowAlways = true;

			tool.SetToolTip(this.btnCurrent, "Current Conditions");
			tool.SetToolTip(this.btnHourly, "Hourly Forecast");
			tool.SetToolTip(this.btn10Day, "Tenday Forecast");
			tool.SetToolTip(this.btnDetailed, "Detailed Forecast");
			tool.SetToolTip(this.btnImages, "Satellite Images");
			tool.SetToolTip(this.btnRefreshAll, "Refresh all forecasts");
			tool.SetToolTip(this.btnRefreshCurrent, "Refresh current forecast");
		}
		#endregion
		#region Load Settings
		/// <summary>
		/// Settings are compared with the exact lowercase string "true". Every key read here must
		/// exist, because a null from GetSetting makes Equals throw.
		/// </summary>
		private void LoadSettings() 
		{
			if (SettingsHandler.GetSetting("MinStartup").Equals("true")) 
			{
				// Setting Minimized fires Form1_Resize, which hides the form to the tray.
				this.WindowState = FormWindowState.Minimized;
			} 
			else 
			{
				this.WindowState = FormWindowState.Normal;
			}
			if (SettingsHandler.GetSetting("KeepTop").Equals("true")) 
			{
				this.TopMost = true;
			}
			else 
			{
				this.TopMost = false;
			}
			// This also resets a closeX that the constructor set, but Load has already returned in
			// that case.
			if (SettingsHandler.GetSetting("CloseX").Equals("true")) 
			{
				closeX = true;
			}
			else 
			{
				closeX = false;
			}
		}
		#endregion
		#region Update Tray Icon
		/// <summary>
		/// When refreshing is false, the saved LastTemp, LastFeels and DefaultCity are used without
		/// touching wh. When it is true, values come from wh and the combo text.
		/// </summary>
		private void UpdateTrayIcon(bool refreshing) 
		{
			string iconText = string.Empty;
			string notifyText = string.Empty;

			if (!refreshing) 
			{
				iconText = SettingsHandler.GetSetting("LastTemp");
				notifyText = GetNotifyText(iconText, SettingsHandler.GetSetting("LastFeels"), SettingsHandler.GetSetting("DefaultCity"));
			}
			else 
			{
				iconText = RefreshIconText();
				notifyText = RefreshNotifyText();
			}

			// The symbol is added after the icon text is built: a reading of "72" draws as "72°"
			// when ShowDegSymbol is "true".
			if (SettingsHandler.GetSetting("ShowDegSymbol").Equals("true")) 
			{
				iconText += "°";
			}
			SetTrayIconText(iconText, notifyText);
		}

		/// <summary>
		/// Draws the text into a 16x16 bitmap used as the tray icon. The x offset of -2 moves the
		/// glyphs left so two or three digits fit. Icon.FromHandle does not own the handle made by
		/// GetHicon, so DestroyIcon releases it after the icon is assigned. NotifyIcon.Text must
		/// stay under 64 characters or the setter throws, so a long location name in notifyText
		/// matters.
		/// </summary>
		private void SetTrayIconText(string iconText, string notifyText) 
		{
			// FontFamily and FontSize come from settings. FontSize must parse as a float, or this
			// throws before any drawing.
			System.Drawing.Font font = new Font(SettingsHandler.GetSetting("FontFamily"), float.Parse(SettingsHandler.GetSetting("FontSize")), FontStyle.Regular, GraphicsUnit.Point);
			Bitmap bitmap = new Bitmap(16,16);    
			SolidBrush brush = new SolidBrush(Color.Black);
			Graphics graphics = Graphics.FromImage(bitmap);

			graphics.FillRectangle(Brushes.Transparent, new Rectangle(0,0,bitmap.Width,bitmap.Height));
			// Black text at x -2, y 1 on the 16x16 bitmap; nothing scales it, so a wide string is
			// clipped at the right edge.
			graphics.DrawString(iconText, font, brush, -2 ,1);

			IntPtr Hicon = bitmap.GetHicon();
			Icon icon = Icon.FromHandle(Hicon);

			notifyIcon1.Icon = icon;
			notifyIcon1.Text = notifyText;

			DestroyIcon(Hicon);
			font.Dispose();
			graphics.Dispose();
			brush.Dispose();
			bitmap.Dispose();
		}

		/// <summary>
		/// The temperature from wh must be an integer string, or int.Parse throws. With
		/// ShowFirstDigit set, the leading 1 of a three-digit reading is dropped so it fits the
		/// icon: "105" becomes 5 and then "05", and "112" becomes "12".
		/// </summary>
		private string RefreshIconText() 
		{
			string temp = string.Empty;

			if (SettingsHandler.GetSetting("ShowFeelsLike").Equals("true")) 
			{
				// The icon shows either reading, chosen by ShowFeelsLike, while the tooltip text
				// always shows both.
				temp = wh.GetFeelsLike();
			}
			else 
			{
				temp = wh.GetTemp();
			}
			// Values below 100, including negatives such as "-5", pass through unchanged.
			if (int.Parse(temp) >= 100 && SettingsHandler.GetSetting("ShowFirstDigit").Equals("true")) 
			{
				short t = short.Parse(temp);
				// Only 100 is removed, so 205 becomes 105 and keeps three digits.
				t -= 100;
				if (t < 10) 
				{
					// Pads to two digits: 103 becomes 3 and then "03".
					temp = "0" + t.ToString();
				}
				else 
				{
					temp = t.ToString();
				}
			}
			return temp;
		}
		#region Get Notify Text Functions
		private string RefreshNotifyText() 
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			// Builds the tooltip from the combo's display text and wh. "Springfield" with 72 and
			// 70 gives "Springfield\nTemp: 72°\nFeels: 70°", which is 32 characters.
			text.Append(comboLocation.Text);
			text.Append("\nTemp: ");
			text.Append(wh.GetTemp());
			text.Append("°");
			text.Append("\nFeels: ");
			text.Append(wh.GetFeelsLike());
			text.Append("°");

			return text.ToString();
		}

		/// <summary>
		/// Same layout as RefreshNotifyText but from passed-in strings, so saved values can be
		/// shown without wh.
		/// </summary>
		private string GetNotifyText(string temp, string feels, string location) 
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			text.Append(location);
			text.Append("\nTemp: ");
			text.Append(temp);
			text.Append("°");
			text.Append("\nFeels: ");
			text.Append(feels);
			text.Append("°");

			return text.ToString();
		}
		#endregion
		#endregion
		#region Load Combo Box
		/// <summary>
		/// FindStringExact matches the whole item, ignoring case. If DefaultCity is not found it
		/// returns -1, which clears the selection.
		/// </summary>
		public void LoadComboBox() 
		{
			// Setting DataSource can raise SelectedIndexChanged, which does nothing while current
			// is empty during startup.
			comboLocation.DataSource = LocationHandler.GetDataSet().Tables[0].DefaultView;
			comboLocation.DisplayMember = "CITY";
			comboLocation.ValueMember = "ID";
			int i = comboLocation.FindStringExact(SettingsHandler.GetSetting("DefaultCity"));
			// A value of -1 leaves the combo with no selection, and SelectedValue is then null.
			comboLocation.SelectedIndex = i;
		}

		#endregion
		#region Update Weather Function
		/// <summary>
		/// Checks the connection itself, so the timer path is covered too. Each view is rewritten
		/// only when its Update* setting is exactly "true", but the browser always returns to
		/// current conditions, which current then names.
		/// </summary>
		private void UpdateWeather() 
		{
			if (!IsInternetWorking()) 
			{
				MessageBox.Show("No internet connection detected", "Not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				label1.Text = "Not connected to internet";
				return;
			}
			// Views are written in the order current conditions, hourly, ten-day, detailed, each
			// as a separate download through wh.
			if (SettingsHandler.GetSetting("UpdateCC").Equals("true")) 
			{
				wh.WriteCC();
			}
			if (SettingsHandler.GetSetting("UpdateHourly").Equals("true")) 
			{
				wh.WriteHourly();
			}
			if (SettingsHandler.GetSetting("UpdateTenday").Equals("true")) 
			{
				wh.WriteTenday();
			}
			if (SettingsHandler.GetSetting("UpdateDetailed").Equals("true")) 
			{
				wh.WriteDetailed();
			}
			browser.Navigate(CCpath, ref o, ref o, ref o, ref o);
			// Reset because the browser now shows current conditions, whichever view was open
			// before.
			current = "cc";
		}
		#endregion
		#endregion
	}
}
