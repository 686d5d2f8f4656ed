/*
 * Keeps one database file per calendar day and buffers history rows bound for it. Construction
 * picks the target day, copies a template database into place if that day's file is missing, and
 * points the history adapter's connection at it. AddRow copies a caller's history row into the
 * in-memory History table. Nothing reaches disk until CommitRows writes the buffered rows through
 * the adapter.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using RadiationDoseTracker.Database.DTemplateDataSetTableAdapters;
using System.IO;
using System.Globalization;

namespace RadiationDoseTracker.Database
{
    public class DayDataSource : Component
    {
        private IContainer components;
        internal BindingSource bindingSource;
        private DTemplateDataSet dTemplateDataSet;
        internal HistoryTableAdapter historyTableAdapter;

        public int Year { get; private set; }
        public int DayOfYear { get; private set; }

        public DayDataSource()
        {
            // InitializeComponent must run before Init, because Init sets the connection string on
            // historyTableAdapter, which is created there.
            InitializeComponent();
            Init(DateTime.Now.Year, DateTime.Now.DayOfYear);
        }
        public DayDataSource(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            Init(DateTime.Now.Year, DateTime.Now.DayOfYear);
        }
        public DayDataSource(int year, int dayOfYear)
        {
            InitializeComponent();
            Init(year, dayOfYear);
        }

        private void Init(int year, int dayOfYear)
        {
            this.Year = year;
            this.DayOfYear = dayOfYear;

            // Year and day are not zero-padded: year 7 with day 45 gives "7.45.db3" inside
            // DATABASE_PATH.
            string db = Program.DATABASE_PATH + Path.DirectorySeparatorChar + Year + "." + DayOfYear + ".db3";
            // An existing day file is reused as is, so the template is copied once per day.
            if (!File.Exists(db))
            {
                //copy the template from which all new db's are built
                File.Copy(Program.DATABASE_PATH + Path.DirectorySeparatorChar + "DTemplate.db3", db);
            }
            //now use the db
            historyTableAdapter.Connection.ConnectionString = "Data Source=" + db;


        }

        /// <summary>
        /// Insert a row into the table, but does NOT commit it to the database.
        /// Use CommitRows() to save the added rows.
        /// </summary>
        /// <param name="row"></param>
        public void AddRow(RDTDataSet.HistoryRow row)
        {
            DTemplateDataSet.HistoryRow historyRow = dTemplateDataSet.History.NewHistoryRow();
            historyRow.user = row.user;
            historyRow.type = row.type;
            // Reading a null column on a typed row throws, so optional columns are copied only
            // when set and otherwise stay null.
            if (!row.IsvalueNull()) historyRow.value = row.value;
            if (!row.IsvalueUnitsNull()) historyRow.valueUnits = row.valueUnits;
            if (!row.IschannelNull()) historyRow.channel = row.channel;
            historyRow.dateTime = row.dateTime;
            historyRow.linkedDeviceClass = row.linkedDeviceClass;
            historyRow.linkedDeviceSN = row.linkedDeviceSN;
            historyRow.manualData = row.manualData;
            if (!row.IsnoteNull()) historyRow.note = row.note;
            historyRow.deviceDose = row.deviceDose;
            historyRow.id = row.id;
            dTemplateDataSet.History.AddHistoryRow(historyRow);
        }
        public void CommitRows()
        {
            // Update writes the pending rows to the day's file, and AcceptChanges then marks the
            // table's rows unchanged.
            historyTableAdapter.Update(this.dTemplateDataSet.History);
            this.dTemplateDataSet.History.AcceptChanges();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns bindingSource, so disposing it releases the binding too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.bindingSource = new BindingSource(this.components);
            this.dTemplateDataSet = new DTemplateDataSet();
            this.historyTableAdapter = new HistoryTableAdapter();
            ((ISupportInitialize)(this.bindingSource)).BeginInit();
            ((ISupportInitialize)(this.dTemplateDataSet)).BeginInit();
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = this.dTemplateDataSet;
            this.bindingSource.Position = 0;
            // 
            // dTemplateDataSet
            // 
            this.dTemplateDataSet.DataSetName = "DTemplateDataSet";
            this.dTemplateDataSet.Locale = new CultureInfo("en");
            this.dTemplateDataSet.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            // 
            // historyTableAdapter
            // 
            this.historyTableAdapter.ClearBeforeFill = true;
            ((ISupportInitialize)(this.bindingSource)).EndInit();
            ((ISupportInitialize)(this.dTemplateDataSet)).EndInit();
        }
    }
}
