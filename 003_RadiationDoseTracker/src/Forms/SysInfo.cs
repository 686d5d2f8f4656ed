/*
 * Read-only dialog that lists the loaded device modules by class name, version and description.
 * The grid gets its rows on Load from ModuleLoader.MODULES, and button1 closes the dialog with
 * DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RDTShared.Utils;


namespace RadiationDoseTracker.Forms
{
	public class SysInfo : Form
	{
		private IContainer components;
		private SplitContainer splitContainer1;
		private DataGridView modulesList;
		private Button button1;
		private BindingSource aDeviceModuleBindingSource;
		private DataGridViewTextBoxColumn deviceClassNameDataGridViewTextBoxColumn;
		private DataGridViewTextBoxColumn Version;
		private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;

		public SysInfo()
		{
			InitializeComponent();
		}

		private void SysInfo_Load( object sender, EventArgs e )
		{
			// AutoGenerateColumns is false, so only the DeviceClassName, Version and Description
			// columns appear. The designer binding source only supplies their schema. An array
			// binds by its element type, IDeviceClass; Mono binds a list by its first module's
			// class, which fails for the others.
			modulesList.DataSource = ModuleLoader.MODULES.ToArray();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// In Fill mode the column weights add up to about 300, so description takes about 63% of
		/// the width, class name 22% and version 15%.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( SysInfo ) );
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rowsDefaultCellStyle = new DataGridViewCellStyle();
			splitContainer1 = new SplitContainer();
			modulesList = new DataGridView();
			aDeviceModuleBindingSource = new BindingSource( components );
			button1 = new Button();
			deviceClassNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			Version = new DataGridViewTextBoxColumn();
			descriptionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			( (ISupportInitialize)modulesList ).BeginInit();
			( (ISupportInitialize)aDeviceModuleBindingSource ).BeginInit();
			SuspendLayout();
			// 
			// splitContainer1
			// 
			splitContainer1.AccessibleDescription = null;
			splitContainer1.AccessibleName = null;
			resources.ApplyResources( splitContainer1, "splitContainer1" );
			splitContainer1.BackgroundImage = null;
			splitContainer1.FixedPanel = FixedPanel.Panel2;
			splitContainer1.Font = null;
			splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			splitContainer1.Panel1.AccessibleDescription = null;
			splitContainer1.Panel1.AccessibleName = null;
			resources.ApplyResources( splitContainer1.Panel1, "splitContainer1.Panel1" );
			splitContainer1.Panel1.BackgroundImage = null;
			splitContainer1.Panel1.Controls.Add( modulesList );
			splitContainer1.Panel1.Font = null;
			// 
			// splitContainer1.Panel2
			// 
			splitContainer1.Panel2.AccessibleDescription = null;
			splitContainer1.Panel2.AccessibleName = null;
			resources.ApplyResources( splitContainer1.Panel2, "splitContainer1.Panel2" );
			splitContainer1.Panel2.BackgroundImage = null;
			splitContainer1.Panel2.Controls.Add( button1 );
			splitContainer1.Panel2.Font = null;
			// 
			// modulesList
			// 
			modulesList.AccessibleDescription = null;
			modulesList.AccessibleName = null;
			modulesList.AllowUserToAddRows = false;
			modulesList.AllowUserToDeleteRows = false;
			resources.ApplyResources( modulesList, "modulesList" );
			modulesList.AutoGenerateColumns = false;
			modulesList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			modulesList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
			modulesList.BackgroundColor = SystemColors.Control;
			modulesList.BackgroundImage = null;
			modulesList.BorderStyle = BorderStyle.None;
			modulesList.CellBorderStyle = DataGridViewCellBorderStyle.None;
			modulesList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			modulesList.Columns.AddRange( new DataGridViewColumn[] { deviceClassNameDataGridViewTextBoxColumn, Version, descriptionDataGridViewTextBoxColumn } );
			modulesList.DataSource = aDeviceModuleBindingSource;
			defaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
			defaultCellStyle.BackColor = SystemColors.Window;
			defaultCellStyle.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204 );
			defaultCellStyle.ForeColor = SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = SystemColors.Window;
			defaultCellStyle.SelectionForeColor = SystemColors.ControlText;
			defaultCellStyle.WrapMode = DataGridViewTriState.False;
			modulesList.DefaultCellStyle = defaultCellStyle;
			modulesList.Font = null;
			modulesList.MultiSelect = false;
			modulesList.Name = "modulesList";
			modulesList.ReadOnly = true;
			modulesList.RowHeadersVisible = false;
			rowsDefaultCellStyle.WrapMode = DataGridViewTriState.False;
			modulesList.RowsDefaultCellStyle = rowsDefaultCellStyle;
			modulesList.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			modulesList.SelectionMode = DataGridViewSelectionMode.CellSelect;
			modulesList.TabStop = false;
			// 
			// aDeviceModuleBindingSource
			// 
			aDeviceModuleBindingSource.DataSource = typeof( RDTShared.ADeviceClass );
			// 
			// button1
			// 
			button1.AccessibleDescription = null;
			button1.AccessibleName = null;
			resources.ApplyResources( button1, "button1" );
			button1.BackgroundImage = null;
			button1.DialogResult = DialogResult.OK;
			button1.Font = null;
			button1.MinimumSize = new Size( 75, 25 );
			button1.Name = "button1";
			button1.UseVisualStyleBackColor = true;
			// 
			// deviceClassNameDataGridViewTextBoxColumn
			// 
			deviceClassNameDataGridViewTextBoxColumn.DataPropertyName = "DeviceClassName";
			deviceClassNameDataGridViewTextBoxColumn.FillWeight = 65.27039F;
			resources.ApplyResources( deviceClassNameDataGridViewTextBoxColumn, "deviceClassNameDataGridViewTextBoxColumn" );
			deviceClassNameDataGridViewTextBoxColumn.Name = "deviceClassNameDataGridViewTextBoxColumn";
			deviceClassNameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// Version
			// 
			Version.DataPropertyName = "Version";
			Version.FillWeight = 45.68528F;
			resources.ApplyResources( Version, "Version" );
			Version.Name = "Version";
			Version.ReadOnly = true;
			// 
			// descriptionDataGridViewTextBoxColumn
			// 
			descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
			descriptionDataGridViewTextBoxColumn.FillWeight = 189.0443F;
			resources.ApplyResources( descriptionDataGridViewTextBoxColumn, "descriptionDataGridViewTextBoxColumn" );
			descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
			descriptionDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// SysInfo
			// 
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			BackgroundImage = null;
			Controls.Add( splitContainer1 );
			Font = null;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			Icon = null;
			Name = "SysInfo";
			ShowInTaskbar = false;
			Load += SysInfo_Load;
			splitContainer1.Panel1.ResumeLayout( false );
			splitContainer1.Panel2.ResumeLayout( false );
			splitContainer1.ResumeLayout( false );
			( (ISupportInitialize)modulesList ).EndInit();
			( (ISupportInitialize)aDeviceModuleBindingSource ).EndInit();
			ResumeLayout( false );
		}
	}
}
