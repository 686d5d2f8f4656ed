namespace RadiationDoseTracker.Forms
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.readyProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.readyLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.treeView = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.detachDeviceButton = new System.Windows.Forms.Button();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAddGroup = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddUser = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.thresholdsList = new System.Windows.Forms.ToolStripButton();
			this.exceededThresholdsList = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.configureDeviceBtn = new System.Windows.Forms.ToolStripButton();
			this.viewHistoryDeviceBtn = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.customizeToolButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.customizeToolMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.languageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.detachInstrumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.addUserGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addUserToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.thresholdsListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exceededThresholdsListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.instrumentDoseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.configureDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewInternalHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataBaseSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportImportDataBaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.systemInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuUserGroupsRoot = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuUserGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.editGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.addUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuUser = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.editUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.detachDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.assignDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuTray = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.aboutTrayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpTrayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.exceededThresholdsTrayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.exitTrayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RFTimer = new System.Windows.Forms.Timer(this.components);
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.statusStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.contextMenuUserGroupsRoot.SuspendLayout();
			this.contextMenuUserGroup.SuspendLayout();
			this.contextMenuUser.SuspendLayout();
			this.contextMenuTray.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
			// 
			// toolStripContainer1.BottomToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.BottomToolStripPanel, "toolStripContainer1.BottomToolStripPanel");
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.statusStrip);
			// 
			// toolStripContainer1.ContentPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
			this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
			// 
			// toolStripContainer1.LeftToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.LeftToolStripPanel, "toolStripContainer1.LeftToolStripPanel");
			this.toolStripContainer1.Name = "toolStripContainer1";
			// 
			// toolStripContainer1.RightToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.RightToolStripPanel, "toolStripContainer1.RightToolStripPanel");
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.TopToolStripPanel, "toolStripContainer1.TopToolStripPanel");
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// statusStrip
			// 
			resources.ApplyResources(this.statusStrip, "statusStrip");
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.readyProgressBar,
			this.readyLabel,
			this.toolStripStatusLabel1});
			this.statusStrip.Name = "statusStrip";
			// 
			// readyProgressBar
			// 
			resources.ApplyResources(this.readyProgressBar, "readyProgressBar");
			this.readyProgressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.readyProgressBar.MarqueeAnimationSpeed = 200;
			this.readyProgressBar.Name = "readyProgressBar";
			// 
			// readyLabel
			// 
			resources.ApplyResources(this.readyLabel, "readyLabel");
			this.readyLabel.Name = "readyLabel";
			// 
			// toolStripStatusLabel1
			// 
			resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Spring = true;
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.DataBindings.Add(new System.Windows.Forms.Binding("SplitterDistance", global::RadiationDoseTracker.Properties.Settings.Default, "mainWindowSplitterPosition", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
			this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
			// 
			// splitContainer1.Panel2
			// 
			resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
			this.splitContainer1.SplitterDistance = global::RadiationDoseTracker.Properties.Settings.Default.mainWindowSplitterPosition;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.treeView, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.detachDeviceButton, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.HideSelection = false;
			this.treeView.ImageList = this.imageList1;
			this.treeView.Name = "treeView";
			this.treeView.ShowLines = false;
			this.treeView.ShowNodeToolTips = true;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyUp);
			this.treeView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseClick);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "bullet_blue");
			this.imageList1.Images.SetKeyName(1, "user");
			this.imageList1.Images.SetKeyName(2, "group");
			this.imageList1.Images.SetKeyName(3, "device");
			this.imageList1.Images.SetKeyName(4, "user_admin");
			// 
			// detachDeviceButton
			// 
			resources.ApplyResources(this.detachDeviceButton, "detachDeviceButton");
			this.detachDeviceButton.Image = global::RadiationDoseTracker.Properties.Resources.ProcessData1;
			this.detachDeviceButton.Name = "detachDeviceButton";
			this.detachDeviceButton.UseVisualStyleBackColor = true;
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.AllowItemReorder = true;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonAddGroup,
			this.toolStripButtonAddUser,
			this.toolStripSeparator6,
			this.thresholdsList,
			this.exceededThresholdsList,
			this.toolStripSeparator10,
			this.configureDeviceBtn,
			this.viewHistoryDeviceBtn,
			this.toolStripSeparator7,
			this.helpToolStripButton,
			this.customizeToolButton});
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
			// 
			// toolStripButtonAddGroup
			// 
			resources.ApplyResources(this.toolStripButtonAddGroup, "toolStripButtonAddGroup");
			this.toolStripButtonAddGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonAddGroup.Image = global::RadiationDoseTracker.Properties.Resources.group_add;
			this.toolStripButtonAddGroup.Name = "toolStripButtonAddGroup";
			this.toolStripButtonAddGroup.Tag = "toolButtonAddGroupVisible";
			this.toolStripButtonAddGroup.Visible = global::RadiationDoseTracker.Properties.Settings.Default.toolButtonAddGroupVisible;
			// 
			// toolStripButtonAddUser
			// 
			resources.ApplyResources(this.toolStripButtonAddUser, "toolStripButtonAddUser");
			this.toolStripButtonAddUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonAddUser.Image = global::RadiationDoseTracker.Properties.Resources.user_add;
			this.toolStripButtonAddUser.Name = "toolStripButtonAddUser";
			this.toolStripButtonAddUser.Tag = "toolButtonAddUserVisible";
			this.toolStripButtonAddUser.Visible = global::RadiationDoseTracker.Properties.Settings.Default.toolButtonAddUserVisible;
			// 
			// toolStripSeparator6
			// 
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			// 
			// thresholdsList
			// 
			resources.ApplyResources(this.thresholdsList, "thresholdsList");
			this.thresholdsList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.thresholdsList.Image = global::RadiationDoseTracker.Properties.Resources.shield;
			this.thresholdsList.Name = "thresholdsList";
			// 
			// exceededThresholdsList
			// 
			resources.ApplyResources(this.exceededThresholdsList, "exceededThresholdsList");
			this.exceededThresholdsList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.exceededThresholdsList.Image = global::RadiationDoseTracker.Properties.Resources.cross_shield;
			this.exceededThresholdsList.Name = "exceededThresholdsList";
			// 
			// toolStripSeparator10
			// 
			resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			// 
			// configureDeviceBtn
			// 
			resources.ApplyResources(this.configureDeviceBtn, "configureDeviceBtn");
			this.configureDeviceBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.configureDeviceBtn.Image = global::RadiationDoseTracker.Properties.Resources.device_edit;
			this.configureDeviceBtn.Name = "configureDeviceBtn";
			// 
			// viewHistoryDeviceBtn
			// 
			resources.ApplyResources(this.viewHistoryDeviceBtn, "viewHistoryDeviceBtn");
			this.viewHistoryDeviceBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.viewHistoryDeviceBtn.Image = global::RadiationDoseTracker.Properties.Resources.device_link;
			this.viewHistoryDeviceBtn.Name = "viewHistoryDeviceBtn";
			// 
			// toolStripSeparator7
			// 
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			// 
			// helpToolStripButton
			// 
			resources.ApplyResources(this.helpToolStripButton, "helpToolStripButton");
			this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.helpToolStripButton.Name = "helpToolStripButton";
			this.helpToolStripButton.Tag = "toolButtonHelpVisible";
			this.helpToolStripButton.Visible = global::RadiationDoseTracker.Properties.Settings.Default.toolButtonHelpVisible;
			// 
			// customizeToolButton
			// 
			resources.ApplyResources(this.customizeToolButton, "customizeToolButton");
			this.customizeToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.customizeToolButton.DropDown = this.customizeToolMenu;
			this.customizeToolButton.Name = "customizeToolButton";
			this.customizeToolButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Always;
			// 
			// customizeToolMenu
			// 
			resources.ApplyResources(this.customizeToolMenu, "customizeToolMenu");
			this.customizeToolMenu.Name = "customizeToolMenu";
			this.customizeToolMenu.OwnerItem = this.customizeToolButton;
			this.customizeToolMenu.ShowCheckMargin = true;
			this.customizeToolMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.customizeToolMenu_ItemClicked);
			// 
			// menuStrip1
			// 
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileToolStripMenuItem,
			this.viewToolStripMenuItem,
			this.toolsToolStripMenuItem,
			this.helpToolStripMenuItem});
			this.menuStrip1.Name = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.fileToolStripMenuItem_DropDownItemClicked);
			// 
			// exitToolStripMenuItem
			// 
			resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			// 
			// viewToolStripMenuItem
			// 
			resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.languageMenuItem});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Tag = "";
			// 
			// languageMenuItem
			// 
			resources.ApplyResources(this.languageMenuItem, "languageMenuItem");
			this.languageMenuItem.Name = "languageMenuItem";
			// 
			// toolsToolStripMenuItem
			// 
			resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.detachInstrumentToolStripMenuItem,
			this.toolStripSeparator12,
			this.addUserGroupToolStripMenuItem,
			this.addUserToolStripMenuItem1,
			this.toolStripSeparator8,
			this.thresholdsListToolStripMenuItem,
			this.exceededThresholdsListToolStripMenuItem,
			this.toolStripSeparator4,
			this.instrumentDoseToolStripMenuItem,
			this.configureDeviceToolStripMenuItem,
			this.viewInternalHistoryToolStripMenuItem,
			this.toolStripSeparator9,
			this.optionsToolStripMenuItem,
			this.dataBaseSettingsToolStripMenuItem,
			this.exportImportDataBaseToolStripMenuItem});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolsToolStripMenuItem_DropDownItemClicked);
			// 
			// detachInstrumentToolStripMenuItem
			// 
			resources.ApplyResources(this.detachInstrumentToolStripMenuItem, "detachInstrumentToolStripMenuItem");
			this.detachInstrumentToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.ProcessDevice;
			this.detachInstrumentToolStripMenuItem.Name = "detachInstrumentToolStripMenuItem";
			// 
			// toolStripSeparator12
			// 
			resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			// 
			// addUserGroupToolStripMenuItem
			// 
			resources.ApplyResources(this.addUserGroupToolStripMenuItem, "addUserGroupToolStripMenuItem");
			this.addUserGroupToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.group_add;
			this.addUserGroupToolStripMenuItem.Name = "addUserGroupToolStripMenuItem";
			// 
			// addUserToolStripMenuItem1
			// 
			resources.ApplyResources(this.addUserToolStripMenuItem1, "addUserToolStripMenuItem1");
			this.addUserToolStripMenuItem1.Image = global::RadiationDoseTracker.Properties.Resources.user_add;
			this.addUserToolStripMenuItem1.Name = "addUserToolStripMenuItem1";
			// 
			// toolStripSeparator8
			// 
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			// 
			// thresholdsListToolStripMenuItem
			// 
			resources.ApplyResources(this.thresholdsListToolStripMenuItem, "thresholdsListToolStripMenuItem");
			this.thresholdsListToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.shield;
			this.thresholdsListToolStripMenuItem.Name = "thresholdsListToolStripMenuItem";
			// 
			// exceededThresholdsListToolStripMenuItem
			// 
			resources.ApplyResources(this.exceededThresholdsListToolStripMenuItem, "exceededThresholdsListToolStripMenuItem");
			this.exceededThresholdsListToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.cross_shield;
			this.exceededThresholdsListToolStripMenuItem.Name = "exceededThresholdsListToolStripMenuItem";
			// 
			// toolStripSeparator4
			// 
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// instrumentDoseToolStripMenuItem
			// 
			resources.ApplyResources(this.instrumentDoseToolStripMenuItem, "instrumentDoseToolStripMenuItem");
			this.instrumentDoseToolStripMenuItem.Name = "instrumentDoseToolStripMenuItem";
			// 
			// configureDeviceToolStripMenuItem
			// 
			resources.ApplyResources(this.configureDeviceToolStripMenuItem, "configureDeviceToolStripMenuItem");
			this.configureDeviceToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.device_edit;
			this.configureDeviceToolStripMenuItem.Name = "configureDeviceToolStripMenuItem";
			// 
			// viewInternalHistoryToolStripMenuItem
			// 
			resources.ApplyResources(this.viewInternalHistoryToolStripMenuItem, "viewInternalHistoryToolStripMenuItem");
			this.viewInternalHistoryToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.device_link;
			this.viewInternalHistoryToolStripMenuItem.Name = "viewInternalHistoryToolStripMenuItem";
			// 
			// toolStripSeparator9
			// 
			resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			// 
			// optionsToolStripMenuItem
			// 
			resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
			this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
			// 
			// dataBaseSettingsToolStripMenuItem
			// 
			resources.ApplyResources(this.dataBaseSettingsToolStripMenuItem, "dataBaseSettingsToolStripMenuItem");
			this.dataBaseSettingsToolStripMenuItem.Name = "dataBaseSettingsToolStripMenuItem";
			// 
			// exportImportDataBaseToolStripMenuItem
			// 
			resources.ApplyResources(this.exportImportDataBaseToolStripMenuItem, "exportImportDataBaseToolStripMenuItem");
			this.exportImportDataBaseToolStripMenuItem.Name = "exportImportDataBaseToolStripMenuItem";
			// 
			// helpToolStripMenuItem
			// 
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.systemInformationToolStripMenuItem,
			this.contentsToolStripMenuItem,
			this.toolStripSeparator5,
			this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.helpToolStripMenuItem_DropDownItemClicked);
			// 
			// systemInformationToolStripMenuItem
			// 
			resources.ApplyResources(this.systemInformationToolStripMenuItem, "systemInformationToolStripMenuItem");
			this.systemInformationToolStripMenuItem.Name = "systemInformationToolStripMenuItem";
			// 
			// contentsToolStripMenuItem
			// 
			resources.ApplyResources(this.contentsToolStripMenuItem, "contentsToolStripMenuItem");
			this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
			// 
			// toolStripSeparator5
			// 
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			// 
			// aboutToolStripMenuItem
			// 
			resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			// 
			// contextMenuUserGroupsRoot
			// 
			resources.ApplyResources(this.contextMenuUserGroupsRoot, "contextMenuUserGroupsRoot");
			this.contextMenuUserGroupsRoot.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.addGroupToolStripMenuItem});
			this.contextMenuUserGroupsRoot.Name = "contextMenuTreeRoot";
			this.contextMenuUserGroupsRoot.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuUserGroupsRoot_ItemClicked);
			// 
			// addGroupToolStripMenuItem
			// 
			resources.ApplyResources(this.addGroupToolStripMenuItem, "addGroupToolStripMenuItem");
			this.addGroupToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.group_add;
			this.addGroupToolStripMenuItem.Name = "addGroupToolStripMenuItem";
			// 
			// contextMenuUserGroup
			// 
			resources.ApplyResources(this.contextMenuUserGroup, "contextMenuUserGroup");
			this.contextMenuUserGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.editGroupToolStripMenuItem,
			this.deleteGroupToolStripMenuItem,
			this.toolStripSeparator1,
			this.addUserToolStripMenuItem});
			this.contextMenuUserGroup.Name = "contextMenuUserGroup";
			this.contextMenuUserGroup.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuUserGroup_ItemClicked);
			// 
			// editGroupToolStripMenuItem
			// 
			resources.ApplyResources(this.editGroupToolStripMenuItem, "editGroupToolStripMenuItem");
			this.editGroupToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.group_edit;
			this.editGroupToolStripMenuItem.Name = "editGroupToolStripMenuItem";
			// 
			// deleteGroupToolStripMenuItem
			// 
			resources.ApplyResources(this.deleteGroupToolStripMenuItem, "deleteGroupToolStripMenuItem");
			this.deleteGroupToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.group_delete;
			this.deleteGroupToolStripMenuItem.Name = "deleteGroupToolStripMenuItem";
			// 
			// toolStripSeparator1
			// 
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// addUserToolStripMenuItem
			// 
			resources.ApplyResources(this.addUserToolStripMenuItem, "addUserToolStripMenuItem");
			this.addUserToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.user_add;
			this.addUserToolStripMenuItem.Name = "addUserToolStripMenuItem";
			// 
			// contextMenuUser
			// 
			resources.ApplyResources(this.contextMenuUser, "contextMenuUser");
			this.contextMenuUser.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.editUserToolStripMenuItem,
			this.deleteUserToolStripMenuItem,
			this.detachDeviceToolStripMenuItem,
			this.assignDeviceToolStripMenuItem});
			this.contextMenuUser.Name = "contextMenuUser";
			this.contextMenuUser.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuUser_ItemClicked);
			// 
			// editUserToolStripMenuItem
			// 
			resources.ApplyResources(this.editUserToolStripMenuItem, "editUserToolStripMenuItem");
			this.editUserToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.user_edit;
			this.editUserToolStripMenuItem.Name = "editUserToolStripMenuItem";
			// 
			// deleteUserToolStripMenuItem
			// 
			resources.ApplyResources(this.deleteUserToolStripMenuItem, "deleteUserToolStripMenuItem");
			this.deleteUserToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.user_delete;
			this.deleteUserToolStripMenuItem.Name = "deleteUserToolStripMenuItem";
			// 
			// detachDeviceToolStripMenuItem
			// 
			resources.ApplyResources(this.detachDeviceToolStripMenuItem, "detachDeviceToolStripMenuItem");
			this.detachDeviceToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.device_del;
			this.detachDeviceToolStripMenuItem.Name = "detachDeviceToolStripMenuItem";
			// 
			// assignDeviceToolStripMenuItem
			// 
			resources.ApplyResources(this.assignDeviceToolStripMenuItem, "assignDeviceToolStripMenuItem");
			this.assignDeviceToolStripMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.device_add;
			this.assignDeviceToolStripMenuItem.Name = "assignDeviceToolStripMenuItem";
			// 
			// contextMenuTray
			// 
			resources.ApplyResources(this.contextMenuTray, "contextMenuTray");
			this.contextMenuTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.aboutTrayMenuItem,
			this.helpTrayMenuItem,
			this.toolStripSeparator3,
			this.exceededThresholdsTrayMenuItem,
			this.toolStripSeparator2,
			this.exitTrayMenuItem});
			this.contextMenuTray.Name = "contextMenuTray";
			this.contextMenuTray.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuTray_ItemClicked);
			// 
			// aboutTrayMenuItem
			// 
			resources.ApplyResources(this.aboutTrayMenuItem, "aboutTrayMenuItem");
			this.aboutTrayMenuItem.Name = "aboutTrayMenuItem";
			// 
			// helpTrayMenuItem
			// 
			resources.ApplyResources(this.helpTrayMenuItem, "helpTrayMenuItem");
			this.helpTrayMenuItem.Name = "helpTrayMenuItem";
			// 
			// toolStripSeparator3
			// 
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// exceededThresholdsTrayMenuItem
			// 
			resources.ApplyResources(this.exceededThresholdsTrayMenuItem, "exceededThresholdsTrayMenuItem");
			this.exceededThresholdsTrayMenuItem.Image = global::RadiationDoseTracker.Properties.Resources.cross_shield;
			this.exceededThresholdsTrayMenuItem.Name = "exceededThresholdsTrayMenuItem";
			// 
			// toolStripSeparator2
			// 
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// exitTrayMenuItem
			// 
			resources.ApplyResources(this.exitTrayMenuItem, "exitTrayMenuItem");
			this.exitTrayMenuItem.Name = "exitTrayMenuItem";
			// 
			// RFTimer
			// 
			this.RFTimer.Enabled = true;
			this.RFTimer.Interval = 1000;
			this.RFTimer.Tick += new System.EventHandler(this._RfTimerTick);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStripContainer1);
			this.Controls.Add(this.menuStrip1);
			this.Name = "MainForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.contextMenuUserGroupsRoot.ResumeLayout(false);
			this.contextMenuUserGroup.ResumeLayout(false);
			this.contextMenuUser.ResumeLayout(false);
			this.contextMenuTray.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton helpToolStripButton;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem systemInformationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem languageMenuItem;
		private System.Windows.Forms.ToolStripDropDownButton customizeToolButton;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddGroup;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddUser;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ContextMenuStrip contextMenuUserGroupsRoot;
		private System.Windows.Forms.ToolStripMenuItem addGroupToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip contextMenuUserGroup;
		private System.Windows.Forms.ContextMenuStrip contextMenuUser;
		private System.Windows.Forms.ToolStripMenuItem deleteGroupToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteUserToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editGroupToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editUserToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem addUserToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip customizeToolMenu;
		private System.Windows.Forms.ToolStripProgressBar readyProgressBar;
		private System.Windows.Forms.ToolStripStatusLabel readyLabel;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripButton thresholdsList;
		private System.Windows.Forms.ContextMenuStrip contextMenuTray;
		private System.Windows.Forms.ToolStripMenuItem exitTrayMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem aboutTrayMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exceededThresholdsTrayMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem thresholdsListToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exceededThresholdsListToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton exceededThresholdsList;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem addUserGroupToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addUserToolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private System.Windows.Forms.ToolStripButton configureDeviceBtn;
		private System.Windows.Forms.ToolStripMenuItem configureDeviceToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripMenuItem helpTrayMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewInternalHistoryToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton viewHistoryDeviceBtn;
		private System.Windows.Forms.ToolStripMenuItem instrumentDoseToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem detachInstrumentToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button detachDeviceButton;
		private System.Windows.Forms.ToolStripMenuItem detachDeviceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem assignDeviceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataBaseSettingsToolStripMenuItem;
		private System.Windows.Forms.Timer RFTimer;
		public System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.ToolStripMenuItem exportImportDataBaseToolStripMenuItem;
	}
}
