#region

using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;

#endregion

namespace RadiationDoseTracker.Forms.Print
{
    public partial class ModuleAssignHistory
    {
        #region Private fields

        private readonly IContainer components = null;

        #endregion

        #region Public methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager( typeof(ModuleAssignHistory) );
            var dataSource1 = new global::Microsoft.Reporting.WinForms.ReportDataSource();
            reportViewer1 = new ReportViewer();
            menuStrip1 = new MenuStrip();
            reportToolStripMenuItem = new ToolStripMenuItem();
            printToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            exitToolStripMenuItem = new ToolStripMenuItem();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            
            // reportViewer1
            resources.ApplyResources( reportViewer1, "reportViewer1" );
            dataSource1.Name = "RadiationDoseTracker_Forms_Print_DevicesAssignHistoryReportListItems";
            dataSource1.Value = null;
            reportViewer1.LocalReport.DataSources.Add( dataSource1 );
            reportViewer1.LocalReport.ReportEmbeddedResource = "RadiationDoseTracker.Forms.Print.DevicesAssignHistory.rdlc";
            reportViewer1.Name = "reportViewer1";
            reportViewer1.ShowDocumentMapButton = false;
            reportViewer1.ShowExportButton = false;
            reportViewer1.ShowFindControls = false;
            
            // menuStrip1
            menuStrip1.Items.AddRange( new ToolStripItem[]
                                           {
                                               reportToolStripMenuItem
                                           } );
            resources.ApplyResources( menuStrip1, "menuStrip1" );
            menuStrip1.Name = "menuStrip1";
            
            // reportToolStripMenuItem
            reportToolStripMenuItem.DropDownItems.AddRange( new ToolStripItem[]
                                                                {
                                                                    printToolStripMenuItem,
                                                                    toolStripSeparator1,
                                                                    exitToolStripMenuItem
                                                                } );
            reportToolStripMenuItem.Name = "reportToolStripMenuItem";
            resources.ApplyResources( reportToolStripMenuItem, "reportToolStripMenuItem" );
            reportToolStripMenuItem.DropDownItemClicked += reportToolStripMenuItem_DropDownItemClicked;
            
            // printToolStripMenuItem
            printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources( printToolStripMenuItem, "printToolStripMenuItem" );
            
            // toolStripSeparator1
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources( toolStripSeparator1, "toolStripSeparator1" );
            
            // exitToolStripMenuItem
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources( exitToolStripMenuItem, "exitToolStripMenuItem" );
            resources.ApplyResources( this, "$this" );
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add( reportViewer1 );
            Controls.Add( menuStrip1 );
            MainMenuStrip = menuStrip1;
            MinimizeBox = false;
            Name = "ModuleAssignHistory";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += Form_Load;
            menuStrip1.ResumeLayout( false );
            menuStrip1.PerformLayout();
            ResumeLayout( false );
            PerformLayout();
        }

        #endregion

        #region Private properties

        private ReportViewer reportViewer1;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem reportToolStripMenuItem;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;

        #endregion
    }
}
