/*
 * The main feed-reader window lays out three linked list boxes (categories, feeds, items), an HTML
 * preview pane, a status bar, and an enclosure window attached to the right-hand dock bar. It also
 * owns a Scheduler that receives this form and carries out update requests. The constructor runs a
 * fixed order: designer setup, the enclosure window, each box's Initialise, DatabaseManager and
 * Settings, then populating categories and creating the scheduler. Menu and toolbar clicks go
 * through two dispatch handlers to private actions. On close the scheduler stops, an optional
 * cleanup runs, and the database shuts down last.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;

using Qios.DevSuite.Components;

using IEControl;

namespace FeedGarner.src
{
	public class MainForm : System.Windows.Forms.Form
	{
		private Qios.DevSuite.Components.QMainMenu mainMenu;
		private Qios.DevSuite.Components.QMenuItem fileMenuItem;
		private Qios.DevSuite.Components.QMenuItem importFileMenuItem;
		private Qios.DevSuite.Components.QMenuItem exportFileMenuItem;
		private Qios.DevSuite.Components.QMenuItem separatorFileMenuItem;
		private Qios.DevSuite.Components.QMenuItem exitFileMenuItem;
		private Qios.DevSuite.Components.QMenuItem editMenuItem;
		private Qios.DevSuite.Components.QMenuItem feedEditMenuItem;
		private Qios.DevSuite.Components.QMenuItem feedsEditMenuItem;
		private Qios.DevSuite.Components.QMenuItem separatorEditMenuItem;
		private Qios.DevSuite.Components.QMenuItem findEditMenuItem;
		private Qios.DevSuite.Components.QMenuItem toolsMenuItem;
		private Qios.DevSuite.Components.QMenuItem settingsToolsMenuItem;
		private Qios.DevSuite.Components.QMenuItem helpMenuItem;
		private Qios.DevSuite.Components.QMenuItem aboutHelpMenuItem;
		private Qios.DevSuite.Components.QToolBar toolBar;
		private Qios.DevSuite.Components.QToolItem newToolItem;
		private Qios.DevSuite.Components.QMenuItem feedNewMenuItem;
		private Qios.DevSuite.Components.QMenuItem categoryNewMenuItem;
		private Qios.DevSuite.Components.QToolItem updateToolItem;
		private Qios.DevSuite.Components.QToolItem separator1ToolItem;
		private Qios.DevSuite.Components.QToolItem findToolItem;
		private Qios.DevSuite.Components.QToolItem separator2ToolItem;
		private Qios.DevSuite.Components.QToolItem settingsToolItem;
		private Qios.DevSuite.Components.QToolItem exitToolItem;
		private Qios.DevSuite.Components.QStatusBar statusBar;
		private Qios.DevSuite.Components.QStatusBarPanel spaceStatusBarPanel;
		private Qios.DevSuite.Components.QStatusBarPanel feedStatusBarPanel;
		private IEControl.HtmlControl htmlControl;
		/// <summary>Strips script and active markup from the descriptions that feeds supply.</summary>
		private static readonly Ganss.Xss.HtmlSanitizer descriptionSanitizer = new Ganss.Xss.HtmlSanitizer();
		private System.Windows.Forms.Splitter hSplitter;
		private Qios.DevSuite.Components.QPanel categoryPanel;
		private System.Windows.Forms.Label categoryLabel;
		private FeedCategoryBox categoryBox;
		private System.Windows.Forms.Splitter vSplitter1;
		private Qios.DevSuite.Components.QPanel feedPanel;
		private System.Windows.Forms.Label feedLabel;
		private FeedBox feedBox;
		private System.Windows.Forms.Splitter vSplitter2;
		private Qios.DevSuite.Components.QPanel itemPanel;
		private System.Windows.Forms.Label itemLabel;
		private FeedItemBox itemBox;
		private Qios.DevSuite.Components.QDockBar dockBar;
		private EnclosureWindow enclosureWindow;
		private Scheduler scheduler;

		private System.ComponentModel.Container components = null;

		public MainForm()
		{
			InitializeComponent();
			
			// This must follow InitializeComponent, because dockBar is only created there.
			enclosureWindow = new EnclosureWindow( this, this.dockBar );


			
				
			this.categoryBox.Initialise();
			this.feedBox.Initialise();
			this.itemBox.Initialise();

			// The database and settings come up after the boxes' Initialise calls but before
			// Populate and the scheduler. Importing likewise commits to the database before
			// calling Populate, so keep this order.
			DatabaseManager.Initialise();
			Settings.Initialise();

			this.categoryBox.Populate();
			// After populating, the first category is selected.
			this.categoryBox.SetSelected(0, true);

			this.InitialiseScheduler();

		}

		/// <summary>
		/// These read-only accessors let code that is handed this form, such as Scheduler and
		/// FindForm, reach its child controls and the scheduler.
		/// </summary>
		public FeedCategoryBox CategoryBox
		{
			get
			{
				return this.categoryBox;
			}
		}
		
		public FeedBox FeedBox
		{
			get
			{
				return this.feedBox;
			}
		}

		public FeedItemBox ItemBox
		{
			get
			{
				return this.itemBox;
			}
		}

		public EnclosureWindow EnclosureWindow
		{
			get
			{
				return this.enclosureWindow;
			}
		}
		
		public Qios.DevSuite.Components.QStatusBarPanel FeedStatusBarPanel
		{
			get
			{
				return this.feedStatusBarPanel;
			}
		}

		public Scheduler Scheduler
		{
			get
			{
				return this.scheduler;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu = new Qios.DevSuite.Components.QMainMenu();
			this.fileMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.importFileMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.exportFileMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.separatorFileMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.exitFileMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.editMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.feedsEditMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.feedEditMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.separatorEditMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.findEditMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.toolsMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.settingsToolsMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.helpMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.aboutHelpMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.statusBar = new Qios.DevSuite.Components.QStatusBar();
			this.spaceStatusBarPanel = new Qios.DevSuite.Components.QStatusBarPanel();
			this.feedStatusBarPanel = new Qios.DevSuite.Components.QStatusBarPanel();
			this.htmlControl = new IEControl.HtmlControl();
			this.hSplitter = new System.Windows.Forms.Splitter();
			this.categoryPanel = new Qios.DevSuite.Components.QPanel();
			this.categoryBox = new FeedCategoryBox();
			this.categoryLabel = new System.Windows.Forms.Label();
			this.vSplitter1 = new System.Windows.Forms.Splitter();
			this.feedPanel = new Qios.DevSuite.Components.QPanel();
			this.feedBox = new FeedBox();
			this.feedLabel = new System.Windows.Forms.Label();
			this.vSplitter2 = new System.Windows.Forms.Splitter();
			this.itemPanel = new Qios.DevSuite.Components.QPanel();
			this.itemBox = new FeedItemBox();
			this.itemLabel = new System.Windows.Forms.Label();
			this.toolBar = new Qios.DevSuite.Components.QToolBar();
			this.newToolItem = new Qios.DevSuite.Components.QToolItem();
			this.feedNewMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.categoryNewMenuItem = new Qios.DevSuite.Components.QMenuItem();
			this.updateToolItem = new Qios.DevSuite.Components.QToolItem();
			this.separator1ToolItem = new Qios.DevSuite.Components.QToolItem();
			this.findToolItem = new Qios.DevSuite.Components.QToolItem();
			this.separator2ToolItem = new Qios.DevSuite.Components.QToolItem();
			this.settingsToolItem = new Qios.DevSuite.Components.QToolItem();
			this.exitToolItem = new Qios.DevSuite.Components.QToolItem();
			this.dockBar = new Qios.DevSuite.Components.QDockBar();
			((System.ComponentModel.ISupportInitialize)(this.mainMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.htmlControl)).BeginInit();
			this.categoryPanel.SuspendLayout();
			this.feedPanel.SuspendLayout();
			this.itemPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.Appearance.ShowBorders = false;
			this.mainMenu.BevelAppearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
			this.mainMenu.Configuration.CanClose = false;
			this.mainMenu.Configuration.CanCustomize = false;
			this.mainMenu.Configuration.CanFloat = false;
			this.mainMenu.Configuration.CanMove = false;
			this.mainMenu.Configuration.InheritWindowsSettings = true;
			this.mainMenu.Configuration.RoundedBevelCornerSize = 3;
			this.mainMenu.Form = this;
			this.mainMenu.Location = new System.Drawing.Point(0, 0);
			this.mainMenu.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
																						  this.fileMenuItem,
																						  this.editMenuItem,
																						  this.toolsMenuItem,
																						  this.helpMenuItem});
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.PersistGuid = new System.Guid("6e350536-d232-4a3a-b40b-556e49632970");
			this.mainMenu.Size = new System.Drawing.Size(782, 30);
			this.mainMenu.TabIndex = 0;
			this.mainMenu.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(this.OnMenuItemActivated);
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.fileMenuItem.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
																							  this.importFileMenuItem,
																							  this.exportFileMenuItem,
																							  this.separatorFileMenuItem,
																							  this.exitFileMenuItem});
			this.fileMenuItem.Title = "&File";
			this.fileMenuItem.ToolTip = "File";
			// 
			// importFileMenuItem
			// 
			this.importFileMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.importFileMenuItem.Title = "&Import Feeds...";
			this.importFileMenuItem.ToolTip = "Import Feeds...";
			// 
			// exportFileMenuItem
			// 
			this.exportFileMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.exportFileMenuItem.Title = "&Export Feeds...";
			this.exportFileMenuItem.ToolTip = "Export Feeds...";
			// 
			// separatorFileMenuItem
			// 
			this.separatorFileMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.separatorFileMenuItem.IsSeparator = true;
			// 
			// exitFileMenuItem
			// 
			this.exitFileMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("exitFileMenuItem.Icon")));
			this.exitFileMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.exitFileMenuItem.Title = "E&xit";
			this.exitFileMenuItem.ToolTip = "Exit";
			// 
			// editMenuItem
			// 
			this.editMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.editMenuItem.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
																							  this.feedsEditMenuItem,
																							  this.feedEditMenuItem,
																							  this.separatorEditMenuItem,
																							  this.findEditMenuItem});
			this.editMenuItem.Title = "&Edit";
			this.editMenuItem.ToolTip = "Edit";
			// 
			// feedsEditMenuItem
			// 
			this.feedsEditMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("feedsEditMenuItem.Icon")));
			this.feedsEditMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.feedsEditMenuItem.Shortcut = System.Windows.Forms.Shortcut.F9;
			this.feedsEditMenuItem.Title = "Update &All Feeds";
			this.feedsEditMenuItem.ToolTip = "Update All Feeds";
			// 
			// feedEditMenuItem
			// 
			this.feedEditMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.feedEditMenuItem.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.feedEditMenuItem.Title = "Update F&eed";
			this.feedEditMenuItem.ToolTip = "Update Feed";
			// 
			// separatorEditMenuItem
			// 
			this.separatorEditMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.separatorEditMenuItem.IsSeparator = true;
			// 
			// findEditMenuItem
			// 
			this.findEditMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("findEditMenuItem.Icon")));
			this.findEditMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.findEditMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.findEditMenuItem.Title = "&Find...";
			this.findEditMenuItem.ToolTip = "Find...";
			// 
			// toolsMenuItem
			// 
			this.toolsMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.toolsMenuItem.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
																							   this.settingsToolsMenuItem});
			this.toolsMenuItem.Title = "&Tools";
			this.toolsMenuItem.ToolTip = "Tools";
			// 
			// settingsToolsMenuItem
			// 
			this.settingsToolsMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("settingsToolsMenuItem.Icon")));
			this.settingsToolsMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.settingsToolsMenuItem.Title = "&Settings...";
			this.settingsToolsMenuItem.ToolTip = "Settings...";
			// 
			// helpMenuItem
			// 
			this.helpMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.helpMenuItem.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
																							  this.aboutHelpMenuItem});
			this.helpMenuItem.Title = "&Help";
			this.helpMenuItem.ToolTip = "Help";
			// 
			// aboutHelpMenuItem
			// 
			this.aboutHelpMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("aboutHelpMenuItem.Icon")));
			this.aboutHelpMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.aboutHelpMenuItem.Title = "&About...";
			this.aboutHelpMenuItem.ToolTip = "About...";
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 529);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new Qios.DevSuite.Components.QStatusBarPanel[] {
																							   this.spaceStatusBarPanel,
																							   this.feedStatusBarPanel});
			this.statusBar.Size = new System.Drawing.Size(782, 23);
			this.statusBar.TabIndex = 1;
			this.statusBar.TextVerticalMargin = 0;
			// 
			// spaceStatusBarPanel
			// 
			this.spaceStatusBarPanel.AppearanceType = Qios.DevSuite.Components.QAppearanceType.Metal3D;
			this.spaceStatusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.spaceStatusBarPanel.CustomAppearance.ShowBorders = false;
			// 
			// feedStatusBarPanel
			// 
			this.feedStatusBarPanel.Alignment = System.Drawing.StringAlignment.Far;
			this.feedStatusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.feedStatusBarPanel.CustomAppearance.ShowBorders = false;
			this.feedStatusBarPanel.Padding = new Qios.DevSuite.Components.QPadding(1, 1, 1, 5);
			this.feedStatusBarPanel.RequestedWidth = 300;
			this.feedStatusBarPanel.Text = "No feeds updated";
			this.feedStatusBarPanel.ToolTipText = "No feeds updated";
			// 
			// htmlControl
			// 
			this.htmlControl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.htmlControl.Enabled = true;
			this.htmlControl.Location = new System.Drawing.Point(0, 249);
			this.htmlControl.Name = "htmlControl";
			this.htmlControl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("htmlControl.OcxState")));
			this.htmlControl.Size = new System.Drawing.Size(782, 280);
			this.htmlControl.TabIndex = 5;
			// 
			// hSplitter
			// 
			this.hSplitter.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.hSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.hSplitter.Cursor = System.Windows.Forms.Cursors.HSplit;
			this.hSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.hSplitter.Location = new System.Drawing.Point(0, 243);
			this.hSplitter.Name = "hSplitter";
			this.hSplitter.Size = new System.Drawing.Size(782, 6);
			this.hSplitter.TabIndex = 6;
			this.hSplitter.TabStop = false;
			// 
			// categoryPanel
			// 
			this.categoryPanel.Appearance.ShowBorders = false;
			this.categoryPanel.Controls.Add(this.categoryBox);
			this.categoryPanel.Controls.Add(this.categoryLabel);
			this.categoryPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.categoryPanel.Location = new System.Drawing.Point(6, 60);
			this.categoryPanel.Name = "categoryPanel";
			this.categoryPanel.Size = new System.Drawing.Size(220, 183);
			this.categoryPanel.TabIndex = 7;
			// 
			// categoryBox
			// 
			this.categoryBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.categoryBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.categoryBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.categoryBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.categoryBox.IntegralHeight = false;
			this.categoryBox.Location = new System.Drawing.Point(0, 20);
			this.categoryBox.Name = "categoryBox";
			this.categoryBox.Size = new System.Drawing.Size(220, 163);
			this.categoryBox.TabIndex = 1;
			// 
			// categoryLabel
			// 
			this.categoryLabel.BackColor = System.Drawing.Color.Transparent;
			this.categoryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.categoryLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.categoryLabel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.categoryLabel.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Bold);
			this.categoryLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.categoryLabel.Location = new System.Drawing.Point(0, 0);
			this.categoryLabel.Name = "categoryLabel";
			this.categoryLabel.Size = new System.Drawing.Size(220, 20);
			this.categoryLabel.TabIndex = 1;
			this.categoryLabel.Text = "Categories";
			this.categoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// vSplitter1
			// 
			this.vSplitter1.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.vSplitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.vSplitter1.Location = new System.Drawing.Point(3, 60);
			this.vSplitter1.Name = "vSplitter1";
			this.vSplitter1.Size = new System.Drawing.Size(3, 183);
			this.vSplitter1.TabIndex = 8;
			this.vSplitter1.TabStop = false;
			// 
			// feedPanel
			// 
			this.feedPanel.Appearance.ShowBorders = false;
			this.feedPanel.Controls.Add(this.feedBox);
			this.feedPanel.Controls.Add(this.feedLabel);
			this.feedPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.feedPanel.Location = new System.Drawing.Point(226, 60);
			this.feedPanel.Name = "feedPanel";
			this.feedPanel.Size = new System.Drawing.Size(250, 183);
			this.feedPanel.TabIndex = 9;
			// 
			// feedBox
			// 
			this.feedBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.feedBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.feedBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.feedBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.feedBox.IntegralHeight = false;
			this.feedBox.Location = new System.Drawing.Point(0, 20);
			this.feedBox.Name = "feedBox";
			this.feedBox.Size = new System.Drawing.Size(250, 163);
			this.feedBox.TabIndex = 2;
			// 
			// feedLabel
			// 
			this.feedLabel.BackColor = System.Drawing.Color.Transparent;
			this.feedLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.feedLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.feedLabel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.feedLabel.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Bold);
			this.feedLabel.Location = new System.Drawing.Point(0, 0);
			this.feedLabel.Name = "feedLabel";
			this.feedLabel.Size = new System.Drawing.Size(250, 20);
			this.feedLabel.TabIndex = 1;
			this.feedLabel.Text = "Feeds";
			this.feedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// vSplitter2
			// 
			this.vSplitter2.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.vSplitter2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.vSplitter2.Location = new System.Drawing.Point(0, 60);
			this.vSplitter2.Name = "vSplitter2";
			this.vSplitter2.Size = new System.Drawing.Size(3, 183);
			this.vSplitter2.TabIndex = 10;
			this.vSplitter2.TabStop = false;
			// 
			// itemPanel
			// 
			this.itemPanel.Appearance.ShowBorders = false;
			this.itemPanel.Controls.Add(this.itemBox);
			this.itemPanel.Controls.Add(this.itemLabel);
			this.itemPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.itemPanel.Location = new System.Drawing.Point(476, 60);
			this.itemPanel.Name = "itemPanel";
			this.itemPanel.Size = new System.Drawing.Size(284, 183);
			this.itemPanel.TabIndex = 11;
			// 
			// itemBox
			// 
			this.itemBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.itemBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.itemBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.itemBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.itemBox.IntegralHeight = false;
			this.itemBox.Location = new System.Drawing.Point(0, 20);
			this.itemBox.Name = "itemBox";
			this.itemBox.Size = new System.Drawing.Size(284, 163);
			this.itemBox.TabIndex = 3;
			// 
			// itemLabel
			// 
			this.itemLabel.BackColor = System.Drawing.Color.Transparent;
			this.itemLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.itemLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.itemLabel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.itemLabel.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Bold);
			this.itemLabel.Location = new System.Drawing.Point(0, 0);
			this.itemLabel.Name = "itemLabel";
			this.itemLabel.Size = new System.Drawing.Size(284, 20);
			this.itemLabel.TabIndex = 1;
			this.itemLabel.Text = "Items";
			this.itemLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// toolBar
			// 
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBar.Location = new System.Drawing.Point(0, 30);
			this.toolBar.Name = "toolBar";
			this.toolBar.PersistGuid = new System.Guid("b05c0099-5a2e-46bb-87df-aada041af801");
			this.toolBar.Size = new System.Drawing.Size(782, 30);
			this.toolBar.TabIndex = 12;
			this.toolBar.ToolItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
																						 this.newToolItem,
																						 this.updateToolItem,
																						 this.separator1ToolItem,
																						 this.findToolItem,
																						 this.separator2ToolItem,
																						 this.settingsToolItem,
																						 this.exitToolItem});
			this.toolBar.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(this.OnToolItemActivated);
			// 
			// newToolItem
			// 
			this.newToolItem.Icon = ((System.Drawing.Icon)(resources.GetObject("newToolItem.Icon")));
			this.newToolItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.newToolItem.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
																							  this.feedNewMenuItem,
																							  this.categoryNewMenuItem});
			this.newToolItem.Title = "New";
			this.newToolItem.ToolTip = "Add a feed or a category";
			// 
			// feedNewMenuItem
			// 
			this.feedNewMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.feedNewMenuItem.Title = "Feed";
			this.feedNewMenuItem.ToolTip = "Add a feed";
			// 
			// categoryNewMenuItem
			// 
			this.categoryNewMenuItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.categoryNewMenuItem.Title = "Category";
			this.categoryNewMenuItem.ToolTip = "Add a category";
			// 
			// updateToolItem
			// 
			this.updateToolItem.Icon = ((System.Drawing.Icon)(resources.GetObject("updateToolItem.Icon")));
			this.updateToolItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.updateToolItem.Title = "Update";
			this.updateToolItem.ToolTip = "Update all feeds";
			// 
			// separator1ToolItem
			// 
			this.separator1ToolItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.separator1ToolItem.IsSeparator = true;
			// 
			// findToolItem
			// 
			this.findToolItem.Icon = ((System.Drawing.Icon)(resources.GetObject("findToolItem.Icon")));
			this.findToolItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.findToolItem.Title = "Find";
			this.findToolItem.ToolTip = "Search feed items for keywords";
			// 
			// separator2ToolItem
			// 
			this.separator2ToolItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.separator2ToolItem.IsSeparator = true;
			// 
			// settingsToolItem
			// 
			this.settingsToolItem.Icon = ((System.Drawing.Icon)(resources.GetObject("settingsToolItem.Icon")));
			this.settingsToolItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.settingsToolItem.Title = "Settings";
			this.settingsToolItem.ToolTip = "Settings";
			// 
			// exitToolItem
			// 
			this.exitToolItem.Icon = ((System.Drawing.Icon)(resources.GetObject("exitToolItem.Icon")));
			this.exitToolItem.IconColorToReplace = System.Drawing.Color.Empty;
			this.exitToolItem.Title = "Exit";
			this.exitToolItem.ToolTip = "Exit FeedGarner";
			// 
			// dockBar
			// 
			this.dockBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.dockBar.Location = new System.Drawing.Point(760, 60);
			this.dockBar.Name = "dockBar";
			this.dockBar.PersistGuid = new System.Guid("5ad0ecaf-436a-4784-9d90-549f6d96cec4");
			this.dockBar.Size = new System.Drawing.Size(22, 183);
			this.dockBar.TabIndex = 13;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(782, 552);
			this.Controls.Add(this.itemPanel);
			this.Controls.Add(this.dockBar);
			this.Controls.Add(this.vSplitter2);
			this.Controls.Add(this.feedPanel);
			this.Controls.Add(this.vSplitter1);
			this.Controls.Add(this.categoryPanel);
			this.Controls.Add(this.hSplitter);
			this.Controls.Add(this.htmlControl);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.toolBar);
			this.Controls.Add(this.mainMenu);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.Text = "FeedGarner";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			((System.ComponentModel.ISupportInitialize)(this.mainMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.htmlControl)).EndInit();
			this.categoryPanel.ResumeLayout(false);
			this.feedPanel.ResumeLayout(false);
			this.itemPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Waiting for Application.Idle defers OnLoaded until the message queue first empties
			// after loading. The enclosure slide and any startup update then happen once the
			// window is up.
			Application.Idle += new EventHandler( OnLoaded );
		}
		
		private void OnLoaded( object sender, EventArgs e )
		{
			// The handler unsubscribes first so it runs only once. A new delegate with the same
			// target and method compares equal, so the removal works.
			Application.Idle -= new EventHandler( OnLoaded );
			
			// load the enclosure window
			this.enclosureWindow.SlideWindow( true, false );
			
			if ( Settings.GetSettings.UpdateOnStartup == true )
			{
				// This is the same request that Update All Feeds makes.
				this.scheduler.SetNext( null );
			}			
		}

		private void OnClosing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// The scheduler stops before any cleanup runs, and DatabaseManager.Shutdown comes
			// after both.
			this.scheduler.Shutdown();
			if ( Settings.GetSettings.CleanupOnExit == true )
			{
				this.CleanupDatabase();
			}
			DatabaseManager.Shutdown();

			// Closing is never vetoed here.
			e.Cancel = false;
		}

		#region File menu item event handlers
		/// <summary>
		/// Each handler is matched by reference. Clicks on parent titles, separators or unlisted
		/// items match no branch and do nothing.
		/// </summary>
		private void OnMenuItemActivated( object sender, Qios.DevSuite.Components.QMenuEventArgs e )
		{
			if ( e.MenuItem == this.importFileMenuItem )
			{
				this.OnFileImport();
			}
			else if ( e.MenuItem == this.exportFileMenuItem )
			{
				this.OnFileExport();
			}
			else if ( e.MenuItem == this.exitFileMenuItem )
			{
				this.OnFileExit();
			}
			else if ( e.MenuItem == this.feedEditMenuItem )
			{
				this.OnEditUpdateFeed();
			}
			else if ( e.MenuItem == this.feedsEditMenuItem )
			{
				this.OnEditUpdateAllFeeds();
			}
			else if ( e.MenuItem == this.findEditMenuItem )
			{
				this.OnEditFind();
			}
			else if ( e.MenuItem == this.settingsToolsMenuItem )
			{
				this.OnToolsSettings();
			}
			else if ( e.MenuItem == this.aboutHelpMenuItem )
			{
				this.OnHelpAbout();
			}
		}

		private void OnToolItemActivated( object sender, Qios.DevSuite.Components.QMenuEventArgs e )
		{
			// Because && binds tighter than ||, this adds a feed when the Feed entry is chosen, or
			// when the New button itself is clicked without expanding its drop-down.
			if ( e.MenuItem == this.feedNewMenuItem || e.MenuItem == this.newToolItem && e.Expanded == false )
			{
				this.feedBox.OnAddFeed();
			}
			if ( e.MenuItem == this.categoryNewMenuItem )
			{
				this.categoryBox.OnAddFeedCategory();
			}
			else if ( e.MenuItem == this.updateToolItem )
			{
				this.OnEditUpdateAllFeeds();
			}
			else if ( e.MenuItem == this.findToolItem )
			{
				this.OnEditFind();
			}
			else if ( e.MenuItem == this.settingsToolItem )
			{
				this.OnToolsSettings();
			}
			else if ( e.MenuItem == this.exitToolItem )
			{
				this.OnFileExit();
			}
		}

		private void OnFileImport()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			// RestoreDirectory puts the process's current directory back after the dialog closes,
			// so choosing a file elsewhere does not move it.
			dialog.Filter = FeedGarner.OpmlFileFilter;
			dialog.RestoreDirectory = true;
			dialog.InitialDirectory = ".";

			if ( dialog.ShowDialog() == DialogResult.OK )
			{
				OpmlParser parser = new OpmlParser();
				parser.Parse( dialog.FileName );
				if ( parser.Feeds.Count > 0 )
				{
					// All imported feeds go into one category created under the import name. Feeds
					// for which FeedMapper.Exists returns true are skipped. A single Commit
					// follows the loop. If the file yields no feeds, nothing is created and the UI
					// is left alone.
					FeedCategory cat = FeedCategoryMapper.Create(FeedGarner.ImportedCategoryName);

					foreach ( Feed f in parser.Feeds )
					{
						f.Category = cat;
						if ( FeedMapper.Exists( f ) == false ) 
						{ 
							FeedMapper.Save( f );
						}
					}
					DatabaseManager.Commit();

					// update ui
					this.categoryBox.Populate();
					this.categoryBox.SetSelected( 0, true );
					// After the new feeds are committed, the scheduler's Initialise is run again,
					// as it is at startup.
					this.scheduler.Initialise();
				}
			}

			// The dialog is disposed whether or not a file was chosen.
			dialog.Dispose();
		}
	
		private void OnFileExport()
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = FeedGarner.OpmlFileFilter;
			dialog.RestoreDirectory = true;
			dialog.InitialDirectory = ".";

			if ( dialog.ShowDialog() == DialogResult.OK )
			{
				OpmlSerialiser serialiser = new OpmlSerialiser();
				serialiser.Serialise( dialog.FileName );
			}

			dialog.Dispose();
		}
	
		private void OnFileExit()
		{
			this.Close();
		}
		#endregion

		#region Edit menu item event handlers
		public void OnEditUpdateFeed()
		{
			// An update is queued only for a selection after the first row. Having no selection
			// (-1) or selecting row 0 does nothing.
			if ( this.feedBox.SelectedIndex > 0 )
			{
				this.scheduler.SetNext( (Feed) this.feedBox.SelectedItem );
			}
		}

		private void OnEditUpdateAllFeeds()
		{
			this.scheduler.SetNext( null );
		}
		
		private void OnEditFind()
		{
			// The find window is modeless, so several can be open at once, and each is handed this
			// form.
			FindForm frm = new FindForm( this );
			frm.Show();
		}
		#endregion

		#region Tools menu item event handlers
		private void OnToolsSettings()
		{
			SettingsForm frm = new SettingsForm();
			// ShowDialog does not dispose the form when it closes, so Dispose follows explicitly.
			frm.ShowDialog( this );
			frm.Dispose();
		}
		#endregion

		#region Help menu item event handlers
		private void OnHelpAbout()
		{
			AboutForm frm = new AboutForm();
			frm.ShowDialog( this );
			frm.Dispose();
		}
		#endregion

		public void RenderDescription( FeedItem item, FeedItemDescription description )
		{
			// The format receives, in order: the link, the item title, the feed title, the
			// publication date in RFC 1123 form ("r"), and the description. The plain text fields
			// are HTML-encoded. The description is passed through the sanitizer instead, so
			// permitted markup survives. A missing description is passed as null.
			this.htmlControl.Html = string.Format( FeedGarner.FeedItemDescriptionRenderFormat, WebUtility.HtmlEncode( item.Link ), WebUtility.HtmlEncode( item.Title ), WebUtility.HtmlEncode( item.Feed.Title ), item.PubDate.ToString("r"), (description != null ? descriptionSanitizer.Sanitize( description.Description ) : null) );
			this.htmlControl.Navigate(null);
		}

		private void InitialiseScheduler()
		{
			this.scheduler = new Scheduler( this );
			this.scheduler.Initialise();
		}

		private void CleanupDatabase()
		{
			// The main form is disabled while the modal cleanup dialog runs during closing. It is
			// not re-enabled, because closing continues afterwards.
			this.Enabled = false;
			
			CleanupForm frm = new CleanupForm();
			frm.ShowDialog( this );
		}
		}
	}
