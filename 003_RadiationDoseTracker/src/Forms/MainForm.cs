/*
 * The main window of the program. On load it docks five panels (group card, user card, groups
 * list, device-class list, devices list) into the right side of the splitter and builds the tree:
 * a user-groups root with groups and their users read from the data set, and a devices root with
 * one node per loaded module. Row events from the data set then keep that tree in step with edits
 * made through DATA_SOURCE. Selecting a node hides every panel and shows the one for its node
 * type. Menu, toolbar, tray and context-menu clicks lead to DATA_SOURCE edits, permission checks
 * or dialogs that start with a FindDevice search. Panels report background reads through start and
 * end events, which share one counter that drives the status strip and locks the tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;
using RadiationDoseTracker.Forms.Device;
using RadiationDoseTracker.Forms.Thresholds;
using RadiationDoseTracker.Utils;
using RDTShared;
using RDTShared.Utils;
using RadiationDoseTracker.Forms.Components;
using SoftwareUpdateNetLibrary;
using IDeviceClass = RDTShared.IDeviceClass;
using Localization = RadiationDoseTracker.Utils.Localization;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Форма Программы.
	/// </summary>
	public partial class MainForm : Form
	{
		#region NEW Components
		/// <summary>
		/// Each panel is created once with the form and reused for every selection; only the panel
		/// for the current node is visible.
		/// </summary>
		private readonly GroupCard _groupCard = new GroupCard();
		private readonly UserCard _userCard = new UserCard();
		private readonly GroupsList _groupsList = new GroupsList();
		private readonly DevClassList _devClassList = new DevClassList();
		private readonly DevicesList _devicesList = new DevicesList();
		#endregion


		/// <summary>
		/// Наименование класса нашей программы.
		/// </summary>
		private const string id = "00043.00.00";

		/// <summary>
		/// Its children are group nodes, and their children are user nodes; each node's Tag holds
		/// its data row, which _FIND_NODE compares by reference.
		/// </summary>
		private TreeNodeTypeGroupRoot _groupRoot;
		private TreeNodeTypeDevicesRoot _devicesRoot;
		/// <summary>
		/// Number of reads started but not yet ended; the busy state in the status strip stays on
		/// until it falls back to zero.
		/// </summary>
		private int _dataReadersCount;
		/// <summary>
		/// Group of the selected group node, or the parent group of a selected user node; null for
		/// any other node. The toolbar and Tools menu add new users to it.
		/// </summary>
		private Database.RDTDataSet.UserGroupsRow _selectedGroupe;

		/// <summary>
		/// Основная форма программы
		/// </summary>
		public static MainForm _mainForm;

		/// <summary>
		/// Static, so a check started from Options or on load stops the instance left running by an
		/// earlier check before it is replaced.
		/// </summary>
		private static SoftwareUpdateLibrary updateLib;

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public MainForm()
		{
			// Two-letter culture code and product version for the update library; if
			// ProductVersion does not parse, version stays null. _mainForm is set before
			// InitializeComponent, so it is already assigned while the designer code runs.
			locale = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			var curVer = Application.ProductVersion;
			Version.TryParse(curVer, out version);
			_mainForm = this;
			InitializeComponent();
		}

		private string locale;
		private Version version;

		/// <summary>
		/// Загрузка формы
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainForm_Load(object sender, EventArgs e)
		{
			// Any exception during loading is shown with its stack trace, and the form stays open
			// with whatever was built up to that point.
			Text = AssemblyInfo.ASSEMBLY_TITLE;
			try
			{
				#region NEW Components
				ResetProgressBar();
				// All panels send their start and end events to the same handler pair, so reads
				// from several panels add to one counter; the info-requested events select the
				// matching node in the tree.
				_groupCard.UserInfoRequested += GroupCardUserInfoRequested;
				_groupCard.StartReadingData += ListStartReadingData;
				_groupCard.EndReadingData += ListEndReadingData;

				_groupsList.GroupInfoRequested += GroupInfoRequested;

				_devClassList.DeviceClassInfoRequested += DeviceClassInfoRequested;
				_devClassList.UserInfoRequested += UserInfoRequested;
				_devClassList.StartReadingData += ListStartReadingData;
				_devClassList.EndReadingData += ListEndReadingData;

				_devicesList.StartReadingData += ListStartReadingData;
				_devicesList.EndReadingData += ListEndReadingData;
				_devicesList.UserInfoRequested += UserInfoRequested;

				// AttachDevice and Program raise these events statically, so they can select tree
				// nodes from outside the panels.
				AttachDevice.UserInfoRequested += UserInfoRequested;
				Program.GroupInfoRequested += GroupInfoRequested;
				Program.UserInfoRequested += UserInfoRequested;
				_userCard.doseGraph.StartReadingData += ListStartReadingData;
				_userCard.doseGraph.EndReadingData += ListEndReadingData;

				// Инициализация первой вкладки
				splitContainer1.Panel2.Controls.Add(_devicesList);
				// All five panels share Panel2 and fill it, so they lie on top of each other; Hide
				// and Show in treeView_AfterSelect decide which one is seen.
				splitContainer1.Panel2.Controls.Add(_devClassList);
				splitContainer1.Panel2.Controls.Add(_groupsList);
				splitContainer1.Panel2.Controls.Add(_userCard);
				splitContainer1.Panel2.Controls.Add(_groupCard);

				_groupCard.Dock = DockStyle.Fill;
				_userCard.Dock = DockStyle.Fill;
				_groupsList.Dock = DockStyle.Fill;
				_devClassList.Dock = DockStyle.Fill;
				_devicesList.Dock = DockStyle.Fill;
				#endregion

				// Localize the Language menu
				var langItems = new List<ToolStripMenuItem>();
				// Each item is labelled with the culture's native name, and _CHANGE_LANGUAGE finds
				// the culture again by that text. The item is checked when its English name
				// matches the saved Language setting.
				foreach (CultureInfo culture in Localization.INSTALLED_LANGUAGES)
				{
					var menuItem = new ToolStripMenuItem(culture.NativeName)
					               	{CheckState = CheckState.Unchecked};
					menuItem.Click += _CHANGE_LANGUAGE;
					menuItem.Checked = culture.EnglishName == Properties.Settings.Default.Language.EnglishName;
					langItems.Add(menuItem);
				}
				languageMenuItem.DropDownItems.AddRange(langItems.ToArray());

				// Localize the customize tool menu
				customizeToolMenu.Items.Clear();
				// Every toolbar button and separator gets a menu item whose Tag is the toolbar
				// item's Name and whose check mark is its Visible state;
				// customizeToolMenu_ItemClicked finds the toolbar item again by that name. The
				// exact type test skips the customize button and any item of another type.
				foreach (object item in toolStrip1.Items)
				{
					if (item == customizeToolButton)
						continue;
					Type itemType = item.GetType();
					if (itemType == typeof(ToolStripButton))
					{
						var tb = (ToolStripButton) item;
						var tmi = new ToolStripMenuItem(tb.Text, tb.Image)
						          	{
						          		Checked = tb.Visible,
						          		Tag = tb.Name
						          	};
						customizeToolButton.DropDownItems.Add(tmi);
					}
					else if (itemType == typeof(ToolStripSeparator))
					{
						var ts = (ToolStripSeparator) item;
						// All separators get the same localized "Separator" label, so only their
						// place in the list tells them apart.
						var tmi = new ToolStripMenuItem(Properties.Resources.ResourceManager.GetString("Separator", Thread.CurrentThread.CurrentCulture))
						          	{
						          		Checked = ts.Visible,
						          		Tag = ts.Name
						          	};
						customizeToolButton.DropDownItems.Add(tmi);
					}
				}

				// Detach instrument button
				detachDeviceButton.Click += (c, fc) => _DETACH_DEVICE_ACTION();

				// Creation Root Tree node
				_groupRoot = new TreeNodeTypeGroupRoot
				{
					Text = Properties.Resources.ResourceManager.GetString("MainTreeNode_UsersGroups", Thread.CurrentThread.CurrentCulture),
					ContextMenuStrip = contextMenuUserGroupsRoot
				};

				// The devices root gets no context menu, so treeView_MouseClick does nothing when
				// it is right-clicked.
				_devicesRoot = new TreeNodeTypeDevicesRoot
				{
					Text = Properties.Resources.ResourceManager.GetString("MainTreeNode_Devices", Thread.CurrentThread.CurrentCulture)
				};

				// Заполняем левую колонку группами пользователей
				treeView.Nodes.Add(_groupRoot);
				treeView.Nodes.Add(_devicesRoot);

				// These handlers update only the tree nodes; the panels fill themselves from the
				// data set.
				Program.DATA_SOURCE.rDTDataSet.UserGroups.UserGroupsRowChanged += UserGroups_RowChanged;
				Program.DATA_SOURCE.rDTDataSet.Users2Groups.Users2GroupsRowChanged += Users2Groups_Users2GroupsRowChanged;
				Program.DATA_SOURCE.rDTDataSet.Users2Groups.Users2GroupsRowDeleting += Users2Groups_Users2GroupsRowDeleting;
				Program.DATA_SOURCE.rDTDataSet.Users.UsersRowDeleted += Users_UsersRowDeleted;
				Program.DATA_SOURCE.rDTDataSet.Users.UsersRowChanged += Users_UsersRowChanged;
				Program.TRAY_ICON.ContextMenuStrip = contextMenuTray;

				var groupsNodes = new List<TreeNodeTypeGroup>();

				// Users are reached through their Users2Groups link rows, so a user who belongs to
				// two groups gets one node under each group.
				foreach (RadiationDoseTracker.Database.RDTDataSet.UserGroupsRow row in Program.DATA_SOURCE.rDTDataSet.UserGroups)
				{
					var groupNode = new TreeNodeTypeGroup(row, contextMenuUserGroup);

					groupsNodes.Add(groupNode);

					Database.RDTDataSet.Users2GroupsRow[] users2GroupsRows = row.GetUsers2GroupsRows();
					var usersNodes = new List<TreeNodeTypeUser>();

					foreach (RadiationDoseTracker.Database.RDTDataSet.Users2GroupsRow users2GroupsRow in users2GroupsRows)
					{
						usersNodes.Add(new TreeNodeTypeUser(users2GroupsRow.UsersRow, contextMenuUser));
					}

					groupNode.Nodes.AddRange(usersNodes.ToArray());
				}

				_groupRoot.Nodes.AddRange(groupsNodes.ToArray());


				// One node per loaded module. After the sort, the devices root is selected, which
				// through treeView_AfterSelect shows the device-class list first.
				foreach (IDeviceClass deviceClass in ModuleLoader.MODULES)
				{
					var deviceClassNode = new TreeNodeTypeDeviceClass(deviceClass);
					_devicesRoot.Nodes.Add(deviceClassNode);
				}

				// Default sort
				treeView.Sort();
				// First Item
				treeView.SelectedNode = _devicesRoot;
				

				//Проверка обновлений программы
				if (Properties.Settings.Default.AutoUpdate)
				{
					// The check runs in the background and reports to update.OnCheckerEvent; a
					// library left running by an earlier check is stopped before the new one
					// starts.
					var date = GetLastUpdateDate();
					update = new Update();
					if (updateLib != null) updateLib.Stop();
					updateLib = new SoftwareUpdateLibrary(id, locale, version, date, update.OnCheckerEvent);
					updateLib.StartAsync();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace, @"Error");
			}
		}

		/// <summary>
		/// Searches only the direct children of node and compares each Tag with the row by
		/// reference. Returns the index of the first match, or null. Example: a group node with
		/// users A and B, asked for B's row, returns 1.
		/// </summary>
		private static int? _FIND_NODE(DataRow row, TreeNode node)
		{
			int? res = null;

			foreach (TreeNode n in node.Nodes)
				if (n.Tag == row)
				{
					res = n.Index;
					break;
				}

			return res;
		}

		#region Event Handlers
		/// <summary>
		/// Called after a user row is deleted: every user node under every group whose Tag is null
		/// or whose row is marked Deleted is removed from the tree.
		/// </summary>
		private void Users_UsersRowDeleted(object sender, Database.RDTDataSet.UsersRowChangeEvent e)
		{
			for (int i = 0; i < _groupRoot.Nodes.Count; i++)
				for (int j = 0; j < _groupRoot.Nodes[i].Nodes.Count; j++)
				{
					Database.RDTDataSet.UsersRow row = (Database.RDTDataSet.UsersRow)_groupRoot.Nodes[i].Nodes[j].Tag;
					
					if (row == null || row.RowState == DataRowState.Deleted)
						_groupRoot.Nodes[i].Nodes[j].Remove();
				}
		}

		/// <summary>
		/// A user row changes when a device is assigned to the user or detached. The Devices page
		/// that shows is filled again; a hidden one fills itself when it is shown. The change may
		/// come from a worker thread, or after a new main form has replaced this one.
		/// </summary>
		private void Users_UsersRowChanged(object sender, Database.RDTDataSet.UsersRowChangeEvent e)
		{
			// BeginInvoke needs a live window handle, so nothing is queued once the form is
			// disposed or being disposed; the refill itself runs later on the UI thread.
			if (Disposing || IsDisposed)
				return;
			BeginInvoke((MethodInvoker)delegate
			{
				if (_devClassList.Visible) _devClassList.Refill();
				if (_devicesList.Visible) _devicesList.Fill();
			});
		}

		/// <summary>
		/// Runs before the link row is removed, while its group and user rows can still be read.
		/// The group node is found first, and then the user node inside it.
		/// </summary>
		private void Users2Groups_Users2GroupsRowDeleting(object sender, Database.RDTDataSet.Users2GroupsRowChangeEvent e)
		{
			int? groupIndex = _FIND_NODE(e.Row.UserGroupsRow, _groupRoot);

			if (groupIndex.HasValue)
			{
				int? userIndex = _FIND_NODE(e.Row.UsersRow, _groupRoot.Nodes[groupIndex.Value]);
				_groupRoot.Nodes[groupIndex.Value].Nodes.RemoveAt(userIndex.Value);
			}
		}

		/// <summary>
		/// An Added link adds a user node under its group; a Modified link adds one only when the
		/// group has no node for that user yet, so a user is not listed twice. Links whose group
		/// has no node, or whose user is null, are ignored.
		/// </summary>
		private void Users2Groups_Users2GroupsRowChanged(object sender, Database.RDTDataSet.Users2GroupsRowChangeEvent e)
		{
			Database.RDTDataSet.UserGroupsRow group = e.Row.UserGroupsRow;
			Database.RDTDataSet.UsersRow user = e.Row.UsersRow;

			int? groupIndex = _FIND_NODE(group, _groupRoot);

			if (groupIndex.HasValue && user != null)
			{
				var usrNode = new TreeNodeTypeUser(user, contextMenuUser);

				switch (e.Row.RowState)
				{
					case DataRowState.Added:
						_groupRoot.Nodes[groupIndex.Value].Nodes.Add(usrNode);
						break;
					case DataRowState.Modified:
						if (!_FIND_NODE(user, _groupRoot.Nodes[groupIndex.Value]).HasValue)
							_groupRoot.Nodes[groupIndex.Value].Nodes.Add(usrNode);
						break;
				}
			}
		}

		/// <summary>
		/// Only new groups get a node, and it is added unsorted; the callers of AddUserGroup sort
		/// the tree afterwards.
		/// </summary>
		private void UserGroups_RowChanged(object sender, Database.RDTDataSet.UserGroupsRowChangeEvent e)
		{
			switch (e.Row.RowState)
			{
				case DataRowState.Added:
					var groupNode = new TreeNodeTypeGroup(e.Row, contextMenuUserGroup);
					_groupRoot.Nodes.Add(groupNode);
					break;
			}
		}

		/// <summary>
		/// Переключить язык
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void _CHANGE_LANGUAGE(object sender, EventArgs e)
		{
			// Clicking the language already in use does nothing.
			if (((ToolStripMenuItem)sender).Checked)
				return;

			// If several cultures had the same native name, the last one would win.
			foreach (CultureInfo culture in Localization.INSTALLED_LANGUAGES)
				if (culture.NativeName == ((ToolStripMenuItem)sender).Text)
					Properties.Settings.Default.Language = culture;
			// Saved now: Mono's Application.Restart starts the new copy before the form's closing
			// handlers, which save the settings on exit, run (and it runs none of them).
			Properties.Settings.Default.Save();

			// If the restart is declined, the new language is still saved in the settings.
			if (STDMessages.RESTART_PROGRAM() == DialogResult.OK)
				Application.Restart();
		}

		/// <summary>
		/// Each item is compared by reference with the clicked item; there is one test per item,
		/// not an else chain.
		/// </summary>
		private void helpToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == aboutToolStripMenuItem)
				ShowAbout();

			if (e.ClickedItem == contentsToolStripMenuItem)
				_SHOW_HELP();

			if (e.ClickedItem == systemInformationToolStripMenuItem)
				_SHOW_SYS_INFO();
		}

		private void fileToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == exitToolStripMenuItem)
			{
				Program.EXIT(true);
			}
		}

		private void toolsToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == optionsToolStripMenuItem)
			{
				// Options opens only when the configuration permission check passes.
				if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.PROGRAM_CONFIGURATION))
					return;

				var options = new Options();
				// The Update button in Options starts the synchronous check in CHECK_FOR_UPDATES.
				options.btUpdate.Click += (c, ex) => CHECK_FOR_UPDATES();
				options.ShowDialog();
			}

			if (e.ClickedItem == exceededThresholdsListToolStripMenuItem)
				ShowExceededThresholdsList();

			if (e.ClickedItem == thresholdsListToolStripMenuItem)
			{
				var thresholdsList = new ThresholdsList();
				thresholdsList.ShowDialog();
			}

			// The new group node is added by UserGroups_RowChanged; expanding and sorting then
			// show it in its sorted place.
			if (e.ClickedItem == addUserGroupToolStripMenuItem)
			{
				Program.DATA_SOURCE.AddUserGroup();

				_groupRoot.Expand();
				treeView.Sort();
			}

			if (e.ClickedItem == configureDeviceToolStripMenuItem)
				_CONFIGURE_DEVICE();

			if (e.ClickedItem == viewInternalHistoryToolStripMenuItem)
				_VIEW_DEVICE_HISTORY();

			// _selectedGroupe may be null here; SetMenus disables this item whenever no group is
			// in context.
			if (e.ClickedItem == addUserToolStripMenuItem1)
				Program.DATA_SOURCE.AddUser(_selectedGroupe);

			if (e.ClickedItem == instrumentDoseToolStripMenuItem)
				_READ_DEVICE_DOSE();

			if (e.ClickedItem == detachInstrumentToolStripMenuItem)
				_DETACH_DEVICE_ACTION();
			// Changing the database settings and export or import both require a SYSTEM_ADMIN
			// login first.
			if (e.ClickedItem == dataBaseSettingsToolStripMenuItem)
			{
				DialogResult dr = new AdminLogin { DesieredPermission = Security.Permission.SYSTEM_ADMIN }.ShowDialog();
				if (dr == DialogResult.OK)
				{
					var dbs = new DataBaseSettings();
					var drl = dbs.ShowDialog();
					if (drl == DialogResult.OK)
					{
						// New database settings take effect at the next start. The tree and the cards
						// show the data set they were given at start, so until a restart the program
						// goes on with that data source.
						if (STDMessages.RESTART_PROGRAM() == DialogResult.OK)
							Application.Restart();
					}
				}
			}
			else if (e.ClickedItem == exportImportDataBaseToolStripMenuItem)
			{
				//backup and restore
				DialogResult dr = new AdminLogin { DesieredPermission = Security.Permission.SYSTEM_ADMIN}.ShowDialog();
				if (dr == DialogResult.OK)
				{
					var bnr = new ExpImp();
					var result = bnr.ShowDialog();
					// The timer is stopped after the export or import dialog closes and starts
					// again only when it was cancelled; after any other result its checks stay
					// stopped.
					RFTimer.Stop();
					if (result == DialogResult.Cancel)
					{
						RFTimer.Start();
					}
				}
			}
		}

		private void contextMenuTray_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Each menu is closed before its dialog opens; Mono leaves it open over the form otherwise.
			contextMenuTray.Close();
			if (e.ClickedItem == exitTrayMenuItem)
			{
				Program.EXIT(true);
			}
			if (e.ClickedItem == aboutTrayMenuItem)
			{
				ShowAbout();
			}
			if (e.ClickedItem == exceededThresholdsTrayMenuItem)
			{
				ShowExceededThresholdsList();
			}
			if (e.ClickedItem == helpTrayMenuItem)
			{
				_SHOW_HELP();
			}
		}

		/// <summary>
		/// Снять привязку прибора
		/// </summary>
		private static void _DETACH_DEVICE_ACTION()
		{
			// The Closing handler runs while FindDevice closes, so the detach dialog opens before
			// ShowDialog below returns. The first user whose linked serial number and device class
			// Guid both match the found device is chosen.
			var fd = new FindDevice();
			fd.Closing += (c, e) =>
			              	{
			              		if (fd.DialogResult == DialogResult.OK && fd.FoundDeviceInfo != null)
			              		{
			              			Database.RDTDataSet.UsersRow currentUser = null;

			              			// Ищем пользователя с совпадающим серийным номером и классом.
			              			foreach (Database.RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users)
								      if (!user.IslinkedDeviceSNNull()
								          && user.linkedDeviceSN == fd.FoundDeviceInfo.SerialNumber
								          && user.linkedDeviceClass == fd.DeviceClass.Guid)
								      {
											  currentUser = user;
											  break;
								      }

						      		// A device that no user has linked gets an information message
						      		// instead of the detach dialog.
						      		if (currentUser != null)
									{
										var da = new DetachDevice(currentUser);
			              				da.ShowDialog();
									}
						      		else
									{
										MessageBox.Show(Properties.Resources.ThisDeviceIsNotAttachedToAnyUser, Properties.Resources.Information_str, MessageBoxButtons.OK,
																	MessageBoxIcon.Asterisk);
									}
			              		}
			              	};
			fd.ShowDialog();
		}

		/// <summary>
		/// Help returns at once; every other button is tested in turn against the clicked item.
		/// </summary>
		private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == helpToolStripButton)
			{
				_SHOW_HELP();
				return;
			}

			if (e.ClickedItem == toolStripButtonAddGroup)
			{
				Program.DATA_SOURCE.AddUserGroup();

				_groupRoot.Expand();
				treeView.Sort();
			}

			if (e.ClickedItem == toolStripButtonAddUser)
				Program.DATA_SOURCE.AddUser(_selectedGroupe);

			if (e.ClickedItem == thresholdsList)
			{
				var thresholdsList = new ThresholdsList();
				thresholdsList.ShowDialog();
			}

			if (e.ClickedItem == exceededThresholdsList)
				ShowExceededThresholdsList();

			if (e.ClickedItem == configureDeviceBtn)
				_CONFIGURE_DEVICE();

			if (e.ClickedItem == viewHistoryDeviceBtn)
				_VIEW_DEVICE_HISTORY();
		}

		/// <summary>
		/// Clicking flips the check mark and shows or hides the toolbar item with the same Name.
		/// The visibility is stored in the setting named by that item's Tag; items with no setting
		/// name in their Tag fail into the empty catch, so their change lasts only for this
		/// session.
		/// </summary>
		private void customizeToolMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem is ToolStripMenuItem)
			{
				var tmi = (ToolStripMenuItem) e.ClickedItem;
				
				// Переключаем отметку видимости кнопок
				tmi.Checked = !tmi.Checked;
				
				foreach (ToolStripItem tsi in toolStrip1.Items)
				{
					if (tsi.Name == (string) tmi.Tag)
					{
						tsi.Visible = tmi.Checked;

						try
						{
							Properties.Settings.Default[tsi.Tag.ToString()] = tsi.Visible;
						}
						catch (Exception)
						{
							// ignore
						}

					}
				}
			}
		}

		/// <summary>
		/// Открытие нужного класса приборов, по переданному объекту.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="deviceClass"></param>
		private void DeviceClassInfoRequested(object sender, IDeviceClass deviceClass)
		{
			// The node is found by comparing each class node's Tag with the given object by
			// reference; an unknown class leaves the selection unchanged.
			int? deviceClassNodeIndex = null;

			foreach (TreeNode dcNode in _devicesRoot.Nodes)
				if (dcNode.Tag == deviceClass)
				{
					deviceClassNodeIndex = dcNode.Index;
					break;
				}

			if (deviceClassNodeIndex.HasValue)
				treeView.SelectedNode = _devicesRoot.Nodes[deviceClassNodeIndex.Value];
		}

		/// <summary>
		/// Открытие нужного пользователя, по переданному объекту.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="user"></param>
		private void UserInfoRequested(object sender, Database.RDTDataSet.UsersRow user)
		{
			// Groups are searched in tree order, and the first group that has a node for the user
			// is used, so a user in several groups is shown under the first of them.
			int? userNodeIndex;

			foreach (TreeNode groupNode in _groupRoot.Nodes)
			{
				userNodeIndex = _FIND_NODE(user, groupNode);

				if (userNodeIndex.HasValue)
				{
					treeView.SelectedNode = groupNode.Nodes[userNodeIndex.Value];
					break;
				}
			}
		}

		/// <summary>
		/// Переключиться на выбранного пользователя в выбранной группе.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="user"></param>
		private void GroupCardUserInfoRequested(object sender, Database.RDTDataSet.UsersRow user)
		{
			// Only the children of the currently selected node are searched, which is the group
			// whose card raised the request.
			int? userNodeIndex = _FIND_NODE(user, treeView.SelectedNode);

			if (userNodeIndex.HasValue)
				treeView.SelectedNode = treeView.SelectedNode.Nodes[userNodeIndex.Value];
		}

		/// <summary>
		/// Открытие нужной группы, по переданному объекту.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="group"></param>
		private void GroupInfoRequested(object sender, Database.RDTDataSet.UserGroupsRow group)
		{
			int? groupNodeIndex = _FIND_NODE(group, _groupRoot);

			if (groupNodeIndex.HasValue)
				treeView.SelectedNode = _groupRoot.Nodes[groupNodeIndex.Value];
		}

		private void treeView_MouseClick(object sender, MouseEventArgs e)
		{
			// The menu is for the node under the cursor, not the selected node. Its row is put
			// into the menu's Tag, and the item handlers use it before the selected node's row.
			TreeNode selectedNode = treeView.GetNodeAt(e.X, e.Y);

			if (selectedNode == null)
				return;

			if (e.Button == MouseButtons.Right && selectedNode.ContextMenuStrip != null)
			{
				selectedNode.ContextMenuStrip.Tag = selectedNode.Tag;

				if (selectedNode.Tag is Database.RDTDataSet.UsersRow)
				{
					var usr = (Database.RDTDataSet.UsersRow) selectedNode.Tag;
					// In the user menu, Items[1] is Delete: delete and assign are enabled only
					// while the user has no linked device, and detach only while one is linked.
					selectedNode.ContextMenuStrip.Items[1].Enabled = usr.IslinkedDeviceSNNull();
					detachDeviceToolStripMenuItem.Enabled = !usr.IslinkedDeviceSNNull();
					assignDeviceToolStripMenuItem.Enabled = usr.IslinkedDeviceSNNull();
				}

				selectedNode.ContextMenuStrip.Show(selectedNode.Bounds.Location);
			}
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Every panel is hidden first and the menu Tags are cleared, so a later menu click
			// without a right-click falls back to the newly selected node. Group and user nodes
			// are matched by exact type, and the two roots by reference.
			ResetLeftView();
			contextMenuUserGroup.Tag = null;
			contextMenuUser.Tag = null;

			if (typeof(TreeNodeTypeGroup) == treeView.SelectedNode.GetType())
			{
				_groupCard.Row = (Database.RDTDataSet.UserGroupsRow)e.Node.Tag;
				_selectedGroupe = (Database.RDTDataSet.UserGroupsRow)e.Node.Tag;
				_groupCard.Enabled = true;
				SetMenus(null);
				_groupCard.Show();
				return;
			}

			if (typeof(TreeNodeTypeUser) == treeView.SelectedNode.GetType())
			{
				_userCard.Row = (Database.RDTDataSet.UsersRow)e.Node.Tag;
				// The parent of a user node is its group node, so the group stays in context for
				// Add User.
				_selectedGroupe = (Database.RDTDataSet.UserGroupsRow)e.Node.Parent.Tag;
				_userCard.Enabled = true;
				SetMenus((Database.RDTDataSet.UsersRow)e.Node.Tag);
				_userCard.Show();
				return;
			}

			if (treeView.SelectedNode == _groupRoot)
			{
				_groupsList.Enabled = true;
				_selectedGroupe = null;
				SetMenus(null);
				_groupsList.Show();
				return;
			}

			if (treeView.SelectedNode == _devicesRoot)
			{
				_devClassList.Enabled = true;
				_selectedGroupe = null;
				SetMenus(null);
				_devClassList.Show();
				return;
			}

			if (typeof(TreeNodeTypeDeviceClass) == treeView.SelectedNode.GetType())
			{
				_devicesList.DeviceClass = (IDeviceClass)e.Node.Tag;
				_devicesList.Enabled = true;
				_selectedGroupe = null;
				SetMenus(null);
				_devicesList.Show();
			}
		}

		/// <summary>
		/// Add User on the toolbar and in the Tools menu is enabled only while a group or one of
		/// its users is selected.
		/// </summary>
		private void SetMenus(Database.RDTDataSet.UsersRow userRow)
		{
			bool enable = _selectedGroupe != null;
			toolStripButtonAddUser.Enabled = enable;
			addUserToolStripMenuItem1.Enabled = (_selectedGroupe != null);
		}

		private void ResetLeftView()
		{
			_groupCard.Enabled = false; _groupCard.Hide();
			_userCard.Enabled = false; _userCard.Hide();
			_groupsList.Enabled = false; _groupsList.Hide();
			_devClassList.Enabled = false; _devClassList.Hide();
			_devicesList.Enabled = false; _devicesList.Hide();
		}

		/// <summary>
		/// The menu is closed before the data dialog opens.
		/// </summary>
		private void contextMenuUserGroupsRoot_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			contextMenuUserGroupsRoot.Close();
			if (e.ClickedItem == addGroupToolStripMenuItem)
			{
				Program.DATA_SOURCE.AddUserGroup();
			}
		}

		private void contextMenuUserGroup_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// The row from the right-click is used, or else the selected node's row; the Tag is
			// then cleared so a later click does not reuse an old row.
			Database.RDTDataSet.UserGroupsRow selectedGroup = (Database.RDTDataSet.UserGroupsRow)contextMenuUserGroup.Tag ??
			                                                  (Database.RDTDataSet.UserGroupsRow)treeView.SelectedNode.Tag;
			contextMenuUserGroup.Tag = null;
			contextMenuUserGroup.Close();

			if (e.ClickedItem == editGroupToolStripMenuItem)
			{
				Program.DATA_SOURCE.EditUserGroup(selectedGroup);
				treeView.Sort();
				return;
			}

			if (e.ClickedItem == deleteGroupToolStripMenuItem)
			{
				contextMenuUserGroup.Close();
				Program.DATA_SOURCE.DeleteUserGroup(selectedGroup);
				treeView.Sort();

				return;
			}

			if (e.ClickedItem == addUserToolStripMenuItem)
				Program.DATA_SOURCE.AddUser(selectedGroup);
		}

		private void contextMenuUser_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			Database.RDTDataSet.UsersRow selectedUser = (Database.RDTDataSet.UsersRow)contextMenuUser.Tag ??
			                                            (Database.RDTDataSet.UsersRow)treeView.SelectedNode.Tag;
			contextMenuUser.Tag = null;
			contextMenuUser.Close();

			if (e.ClickedItem == editUserToolStripMenuItem)
				Program.DATA_SOURCE.EditUser(selectedUser);

			if (e.ClickedItem == deleteUserToolStripMenuItem)
				Program.DATA_SOURCE.DeleteUser(selectedUser);

			// Detach and Assign do what the user's card does with its device button.
			if (e.ClickedItem == detachDeviceToolStripMenuItem || e.ClickedItem == assignDeviceToolStripMenuItem)
			{
				// Selecting the user's node shows the user card through treeView_AfterSelect, and
				// the card's device button click is then replayed on it.
				UserInfoRequested(this, selectedUser);
				_userCard.userTool_ItemClicked(this, new ToolStripItemClickedEventArgs(_userCard.linkedDeviceBtn));
			}
		}

		/// <summary>
		/// Delete removes the selected group (and re-sorts the tree) or user; other nodes and other
		/// keys are ignored.
		/// </summary>
		private void treeView_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && treeView.SelectedNode != null)
			{
				if (typeof(TreeNodeTypeGroup) == treeView.SelectedNode.GetType())
				{
					Program.DATA_SOURCE.DeleteUserGroup((Database.RDTDataSet.UserGroupsRow)treeView.SelectedNode.Tag);
					treeView.Sort();
					return;
				}

				if (typeof(TreeNodeTypeUser) == treeView.SelectedNode.GetType())
				{
					Program.DATA_SOURCE.DeleteUser((Database.RDTDataSet.UsersRow)treeView.SelectedNode.Tag);
				}
			}
		}

		/// <summary>
		/// Форма просмотра истории привязок.
		/// </summary>
		private static void _VIEW_DEVICE_HISTORY()
		{
			// Like the other device actions, the next dialog opens from FindDevice's Closing
			// handler, and only when a device was found and confirmed with OK.
			var fd = new FindDevice();
			fd.Closing += (c, e) =>
			              	{
			              		if (fd.DialogResult == DialogResult.OK && fd.FoundDeviceInfo != null)
			              		{
			              			var cd = new HistoryViewer(fd.DeviceClass, fd.FoundDeviceInfo);
			              			cd.ShowDialog();
			              		}
			              	};
			fd.ShowDialog();
		}

		/// <summary>
		/// Вызов окна рассчета эквивалентной дозы прибора
		/// </summary>
		private static void _READ_DEVICE_DOSE()
		{
			var fd = new FindDevice();
			fd.Closing += (c, e) =>
			              	{
			              		if (fd.DialogResult == DialogResult.OK && fd.FoundDeviceInfo != null)
			              		{
			              			var cd = new DeviceDose(fd.FoundDeviceInfo, fd.DeviceClass);
			              			cd.ShowDialog();
			              		}
			              	};
			fd.ShowDialog();
		}

		/// <summary>
		/// Конфигурация прибора
		/// </summary>
		private static void _CONFIGURE_DEVICE()
		{
			// The permission is checked before the device search, so without it no search dialog
			// appears.
			if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.DEVICES_CONFIGURATION))
				return;

			var fd = new FindDevice();
			fd.Closing += (c, e) =>
			              	{
			              		if (fd.DialogResult == DialogResult.OK && fd.FoundDeviceInfo != null)
			              		{
			              			var cfg = new Configure(fd.DeviceClass, fd.FoundDeviceInfo);
			              			cfg.ShowDialog();
			              		}
			              	};
			fd.ShowDialog();
		}

		/// <summary>
		/// Public and static so that other code can share this lock with the timer's checks.
		/// </summary>
		public static object _lock = new object();

		#endregion

		/// <summary>
		/// Only entries whose Exceeded flag is set are copied from the thresholds view; the dialog
		/// is shown modal and owned by this form.
		/// </summary>
		private void ShowExceededThresholdsList()
		{
			var userList = new List<ThresholdUserView>();
			var groupList = new List<ThresholdGroupView>();

			foreach (var userView in Program.THRESHOLDS_VIEW.ThresholdUserList)
			{
				if (userView.Exceeded)
					userList.Add(userView);
			}

			foreach (var groupView in Program.THRESHOLDS_VIEW.ThresholdGroupList)
			{
				if (groupView.Exceeded)
					groupList.Add(groupView);
			}

			var context = new ExceededThresholdsView(userList, groupList);
			context.ShowDialog(this);
		}

		//Показ формы о программе
		private void ShowAbout()
		{
			var context = new About();
			context.ShowDialog(this);
		}

		/// <summary>
		/// Показать помощь по программе
		/// </summary>
		private static void _SHOW_HELP()
		{
			// The PDF in the help folder is chosen by the three-letter code of the current
			// culture, for example "_rus.pdf"; if starting it throws, the English file is tried,
			// and a second failure is ignored without a message.
			try
			{
				Process.Start(Program.APPLICATION_STARTUP_PATH + "help" + Path.DirectorySeparatorChar +
				              @"Personal_dose_tracker_Software_PM1610_" +
				              Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName + ".pdf");
			}
			catch
			{
				try
				{
					Process.Start(Program.APPLICATION_STARTUP_PATH + "help" + Path.DirectorySeparatorChar +
					              @"Personal_dose_tracker_Software_PM1610_eng.pdf");
				}
				catch{}
			}
		}

		/// <summary>
		/// Показать окно системной информации
		/// </summary>
		private static void _SHOW_SYS_INFO()
		{
			var si = new SysInfo();
			si.ShowDialog();
		}

		/// <summary>
		/// Дата обновления
		/// </summary>
		public DateTime GetLastUpdateDate()
		{
			//Получаем дату последней проверке обновлений
			var date = Properties.Settings.Default.LastDate;
			//Если дата пустая задаем сегодняшний день
			if (date.Ticks == 0)
			{
				// Ticks of zero means the setting was never set. It then becomes yesterday at the
				// current time and is saved, so later calls return the stored value.
				date = DateTime.Now.AddDays(-1);
				Properties.Settings.Default.LastDate = date;
				Properties.Settings.Default.Save();
			}
			return date;
		}

		/// <summary>
		/// Static so that SHOW_UPDATE, which is also static, can reach the form.
		/// </summary>
		private static Update update = new Update();

		/// <summary>
		/// Проверка обновлений
		/// </summary>
		public void CHECK_FOR_UPDATES()
		{
			// A synchronous check: the old update form is disposed and replaced, and a new library
			// is created without a callback. Its StartSync result is passed to the form by hand,
			// and when neither a version nor info comes back the user sees the error or the
			// no-update message.
			var date = GetLastUpdateDate();
			//Если текущий экземпляр класса не пустой делаем его пустым
			if (update != null) update.Dispose();
			update = null;
			//Создаем новый экземпляр класса
			update = new Update();
			//Основной вызов библиотеки проверки обновлений
			if (updateLib != null) updateLib.Stop();
			updateLib = new SoftwareUpdateLibrary(id, locale, version, date, null); 
			var answ = updateLib.StartSync();
			//Передаем данные библиотеки в класс
			update.OnCheckerEvent(this, (EventArgs)answ);
			
			//Делаем проверку полей настроек класса Update
			if (update.Vers == null && update.Info == null)
			{
				if (update.Error != null)
				{
					MessageBox.Show(update.Error.Message, Properties.Resources.Update_error, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show(Properties.Resources.No_Update_Message, Properties.Resources.Update, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		//показ формы обновлений
		public static void SHOW_UPDATE()
		{
			// Because && binds before ||, a non-null Vers alone is enough, while Info must be
			// non-null and non-empty. The library is stopped in every case, so updateLib must
			// already exist when this is called.
			if (!update.Visible)
			{
				if (update.Vers != null || update.Info != null && update.Info.Any())
				{
					update.ShowDialog();
					if (update.DialogResult == DialogResult.OK)
						update.Dispose();
				}
			}
			updateLib.Stop();
		}

		/// <summary>
		/// Закрытие формы
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The toolbar layout is saved before the program exits.
			ToolStripManager.SaveSettings(this);
			Program.EXIT(true);
		}

		private delegate void EndReadingDataCallback();

		/// <summary>
		/// Runs synchronously on the UI thread through Invoke, so the counter changes only there.
		/// Example: two panels start reading, so the count is 2; the first end leaves 1 and the
		/// busy state stays; the second end brings it to 0 and restores the status, cursor and
		/// tree.
		/// </summary>
		private void ListEndReadingData()
		{
			if (Disposing || IsDisposed)
				return;

			if (InvokeRequired)
			{
				Invoke(new EndReadingDataCallback(ListEndReadingData));
				return;
			}

			_dataReadersCount--;

			if (_dataReadersCount == 0)
			{
				ResetProgressBar();
				Cursor = Cursors.Default;
				treeView.Enabled = true;
			}
		}

		/// <summary>
		/// Called on load and whenever the read counter returns to zero.
		/// </summary>
		private void ResetProgressBar()
		{
			readyProgressBar.Style = ProgressBarStyle.Blocks;
			readyLabel.Text = Properties.Resources.ResourceManager.GetString("Ready", Thread.CurrentThread.CurrentCulture);
		}

		private delegate void StartReadingDataCallback();

		/// <summary>
		/// Each start increments the counter and shows a marquee bar and busy cursor; the tree is
		/// disabled so the selection cannot change while a panel is reading.
		/// </summary>
		private void ListStartReadingData()
		{
			if (Disposing || IsDisposed)
				return;

			if (InvokeRequired)
			{
				Invoke(new StartReadingDataCallback(ListStartReadingData));
				return;
			}

			_dataReadersCount++;

			readyProgressBar.Style = ProgressBarStyle.Marquee;
			readyLabel.Text = Properties.Resources.ResourceManager.GetString("ReadingData", Thread.CurrentThread.CurrentCulture);
			Cursor = Cursors.AppStarting;
			treeView.Enabled = false;
		}

		/// <summary>
		/// The designer enables this timer at start with a 1000 ms interval, so both checks run
		/// about once a second on the UI thread, one after the other under the shared lock.
		/// </summary>
		private void _RfTimerTick(object sender, EventArgs e)
		{
			lock (_lock)
			{
				RF.RfDetector.CHECK();
				RF2.RfDetector.CHECK();
			}
		}

	}
}
