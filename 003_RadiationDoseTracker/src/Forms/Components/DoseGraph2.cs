/*
 * Shows one user's dose history in three tabs: a day view with a record grid and a time graph, and
 * month and year views with cumulative dose bar graphs. Setting Row, changing a picker, or a
 * NewHistoryAdded notification from the data source calls the matching ReadHistory method. That
 * method disables the tab's tools, shows wait cursors and starts a BackgroundWorker. Each worker's
 * DoWork fills a data table, and its RunWorkerCompleted handler, back on the UI thread, rebuilds
 * the graph and re-enables the tools. The day graph and the grid are linked through historyData,
 * whose list positions serve as int point tags, so clicking a point selects its grid row and
 * clicking a row highlights its point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using ZedGraph;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Utils;
using RadiationDoseTracker.Properties;
using RDTShared.Utils;

namespace RadiationDoseTracker.Forms.Components
{
    /// <summary>
    /// Parameterless notification raised when any of the three history workers begins reading.
    /// </summary>
    public delegate void StartReadingData();

    /// <summary>
    /// Parameterless notification raised when a history worker's completion handler finishes
    /// without error.
    /// </summary>
    public delegate void EndReadingData();

    public partial class DoseGraph2 : UserControl
    {
        /// <summary>
        /// Raised from inside each DoWork handler, so subscribers run on a worker thread, not on
        /// the UI thread.
        /// </summary>
        public event StartReadingData StartReadingData;

        /// <summary>
        /// Raised by the completion handlers on the thread that started the worker. It is skipped
        /// when the read failed, because those handlers return right after showing the error
        /// message.
        /// </summary>
        public event EndReadingData EndReadingData;

        /// <summary>
        /// Has the same signature as DataSourceNewHistoryAdded, so that handler can pass itself to
        /// Invoke when it is called off the UI thread.
        /// </summary>
        private delegate void RefillCallback(object sender, NewHistoryAddedArgs args);

        /// <summary>
        /// The user whose history is shown. While it is null no reads start, because each
        /// ReadHistory method returns at once.
        /// </summary>
        private RDTDataSet.UsersRow _row;

        public RDTDataSet.UsersRow Row
        {
            get { return _row; }
            set
            {
                // A null, detached or deleted row clears the user but starts no read, so the grid
                // and graphs keep showing the previous user's data.
                if (value == null || value.RowState == DataRowState.Detached || value.RowState == DataRowState.Deleted)
                {
                    _row = null;
                    return;
                }
                // Reselecting the same user, matched by id, does nothing, but only while the
                // current row is still live. Reading id from a deleted row throws, so the state
                // checks come first.
                if (_row != null)
                    if (_row.RowState != DataRowState.Detached && _row.RowState != DataRowState.Deleted)
                        if (_row.id == value.id) return;

                _row = value;

                // Each read starts its own worker, so the three tabs load side by side and can
                // complete in any order.
                ReadHistoryDay();
                ReadHistoryMonth();
                ReadHistoryYear();

                // Resets any zoom left from the previous user. This runs before the day worker has
                // finished, so the new data is not drawn yet.
                graphDoseDay.ZoomOutAll(graphDoseDay.GraphPane);
            }
        }

        /// <summary>
        /// The day worker replaces this table as a whole with the one returned by the data source,
        /// which is why it is not readonly. FillGraphDay, the grid binding, and the day print and
        /// export all read it.
        /// </summary>
        private RDTDataSet.HistoryDataTable _historyDataTableDayGamma = new RDTDataSet.HistoryDataTable();
        /// <summary>
        /// The month worker fills this table in place with per-day rows for the picked month.
        /// </summary>
        private readonly RDTDataSet.CumulativeDoseDaysDataTable _historyDataTableMonthGamma = new RDTDataSet.CumulativeDoseDaysDataTable();
        /// <summary>
        /// The year worker fills this table in place with per-month rows for the picked year.
        /// </summary>
        private readonly RDTDataSet.CumulativeDoseMonthsDataTable _historyDataTableYearGamma = new RDTDataSet.CumulativeDoseMonthsDataTable();
        /// <summary>
        /// Handed to the month bar in InitGraphMonth. FillGraphMonth clears and refills this same
        /// instance rather than adding a new bar.
        /// </summary>
        private readonly PointPairList _cumulativeDoseMonthListGamma = new PointPairList();
        /// <summary>
        /// Handed to the year bar in InitGraphYear. FillGraphYear clears and refills this same
        /// instance rather than adding a new bar.
        /// </summary>
        private readonly PointPairList _cumulativeDoseYearListGamma = new PointPairList();
        /// <summary>
        /// Holds one entry per row of the day table, in table order, and each entry's index equals
        /// its list position. The click and tooltip handlers index this list with a point's int
        /// Tag.
        /// </summary>
        readonly List<VisualDataClass> historyData = new List<VisualDataClass>();
        /// <summary>
        /// The major unit the day graph's label format was last chosen for. It starts as Hour to
        /// match InitGraphDay, so the zoom handler changes the format only when ZedGraph picks a
        /// different unit.
        /// </summary>
        DateUnit _currDateUnit = DateUnit.Hour;

        /// <summary>
        /// No data is read here; loading waits for Load and for a Row value.
        /// </summary>
        public DoseGraph2()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// The grid's data source is cleared first, so the grid shows nothing while the worker
        /// replaces the table it was bound to.
        /// </summary>
        private void ReadHistoryDay()
        {
            if (_row == null) return;
            dayTools.Enabled = false;
            dataGridView.DataSource = null;
            dataGridView.UseWaitCursor = true;
            graphDoseDay.UseWaitCursor = true;
            // A request made while the worker is still running starts no new read. The running
            // read uses the picker value it found when its DoWork ran, and its completion
            // re-enables the tools.
            if (!dayHistoryReader.IsBusy)
                dayHistoryReader.RunWorkerAsync();
        }

        /// <summary>
        /// Follows the same pattern as ReadHistoryDay for the year tab: the tools stay disabled and
        /// the wait cursor stays on until yearHistoryReader_RunWorkerCompleted.
        /// </summary>
        private void ReadHistoryYear()
        {
            if (_row == null) return;
            yearTools.Enabled = false;
            graphDoseYear.UseWaitCursor = true;
            if (!yearHistoryReader.IsBusy)
                yearHistoryReader.RunWorkerAsync();
        }

        /// <summary>
        /// Follows the same pattern for the month tab, ended by
        /// monthHistoryReader_RunWorkerCompleted.
        /// </summary>
        private void ReadHistoryMonth()
        {
            if (_row == null) return;
            monthTools.Enabled = false;
            graphDoseMonth.UseWaitCursor = true;
            if (!monthHistoryReader.IsBusy)
                monthHistoryReader.RunWorkerAsync();
        }

        private void DoseGraph2_Load(object sender, EventArgs e)
        {
            // In the designer nothing below runs, so the designer neither subscribes to the data
            // source nor sets up the graphs.
            if (!DesignMode)
            {
                Program.DATA_SOURCE.NewHistoryAdded += DataSourceNewHistoryAdded;
                // Today at midnight, used as the starting value of all three pickers.
                DateTime cDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                dayPicker.Value = cDate;
                // The month picker is pinned to day 15, a day every month has, so stepping only
                // its month part always gives a valid date.
                monthPicker.Value = new DateTime(cDate.Year, cDate.Month, 15);
                yearPicker.Value = cDate;
                // The ValueChanged handlers are attached only after the first values are set, so
                // setting those values starts no reads. Reads begin when Row is assigned.
                dayPicker.ValueChanged += (sender1, e1) => ReadHistoryDay();
                monthPicker.ValueChanged += (sender1, e1) => ReadHistoryMonth();
                yearPicker.ValueChanged += (sender1, e1) => ReadHistoryYear();
                // The graphs are configured after the pickers. The bar items created here hold the
                // point lists that the fill methods refill later.
                InitGraphDay();
                InitGraphMonth();
                InitGraphYear();
            }
        }

        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Every grid row is bound to a DataRowView over a HistoryRow of the day table. The
            // handler replaces the raw values of four columns with display text and leaves the
            // other columns as bound.
            RDTDataSet.HistoryRow hr = (RDTDataSet.HistoryRow)((DataRowView)dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
            // Shows the full device string built from the whole row instead of the serial number
            // alone.
            if (e.ColumnIndex == dataGridView.Columns.IndexOf(linkedDeviceSNDataGridViewTextBoxColumn))
            {
                e.Value = SharedDataSource.GET_FULL_DEVICE_STRING(hr);
            }
            else if (e.ColumnIndex == dataGridView.Columns.IndexOf(typeDataGridViewTextBoxColumn))
            {
                // Shows the name looked up in the data source's HistoryRecordTypes for the numeric
                // type code.
                e.Value = Program.DATA_SOURCE.HistoryRecordTypes[hr.type];
            }
            else if (e.ColumnIndex == dataGridView.Columns.IndexOf(valueDataGridViewTextBoxColumn))
            {
                // Only rows that have both a value and its units are converted. A value without
                // units shows empty, and a null value leaves the bound value as it is. Types other
                // than 3 and 4 show empty.
                if (!hr.IsvalueNull() && !hr.IsvalueUnitsNull())
                {
                    switch (hr.type)
                    {
                        // Type 3 values are doses stored in their valueUnits and are converted to
                        // the user's chosen dose unit. Device accuracy is used when the device
                        // module is found.
                        case 3:
                            {
                                // The device module is looked up by the row's class. When it is
                                // found, its DoseAccuracy is passed into the converted value.
                                RDTShared.IDeviceClass m = ModuleLoader.FIND_MODULE(hr.linkedDeviceClass);
                                if (m != null)
                                    e.Value = new Galraro.DimUnits.UnitValue(hr.value, (Galraro.DimUnits.UnitCode)hr.valueUnits, m.DoseAccuracy).Convert(
                                        (Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits); //Units
                                else
                                    e.Value = new Galraro.DimUnits.UnitValue(hr.value, (Galraro.DimUnits.UnitCode)hr.valueUnits).Convert(
                                        (Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits); //Units
                            } break;
                        // Type 4 values are dose rates stored in their valueUnits and are shown in
                        // the rate unit paired with the chosen dose unit.
                        case 4:
                            {
                                // Rates are shown in the unit paired with the configured dose
                                // unit, the same pairing the Y2 axis formatter uses.
                                Galraro.DimUnits.UnitCode dosePair =
                                    Galraro.DimUnits.Converter.GET_UNIT_PAIR((Galraro.DimUnits.UnitCode)
                                                                                Settings.Default.DimensionUnits);
                                RDTShared.IDeviceClass m = ModuleLoader.FIND_MODULE(hr.linkedDeviceClass);
                                if (m != null)
                                    e.Value = new Galraro.DimUnits.UnitValue(hr.value, (Galraro.DimUnits.UnitCode)hr.valueUnits, m.DoseAccuracy).Convert(
                                        dosePair); //DosePair Units
                                else
                                    e.Value = new Galraro.DimUnits.UnitValue(hr.value, (Galraro.DimUnits.UnitCode)hr.valueUnits).Convert(
                                        dosePair); //DosePair Units
                            } break;
                        default:
                            e.Value = "";
                            break;
                    }
                }
                else if (!hr.IsvalueNull())
                    e.Value = "";
            }
            else if (e.ColumnIndex == dataGridView.Columns.IndexOf(channelDataGridViewTextBoxColumn))
            {
                // The channel code is shown through the channel name dictionary; a null channel
                // keeps the bound value.
                if (!hr.IschannelNull())
                {
                    e.Value = Galraro.DimUnits.Channels.DICTIONARY[(Galraro.DimUnits.ChannelCode)hr.channel];
                }
            }
        }

        /// <summary>
        /// This can be raised on another thread. In that case the handler calls itself
        /// synchronously on the UI thread through Invoke and returns, so the reads below always
        /// start on the UI thread.
        /// </summary>
        private void DataSourceNewHistoryAdded(object sender, NewHistoryAddedArgs args)
        {
            if (InvokeRequired)
            {
                Invoke(new RefillCallback(DataSourceNewHistoryAdded), new[] { sender, args });
                return;
            }

            // All three tabs are reloaded for every new history record, since the arguments are
            // not examined.
            ReadHistoryDay();
            ReadHistoryMonth();
            ReadHistoryYear();
        }

        private void historyReader_DoWork(object sender, DoWorkEventArgs e)
        {
            if (StartReadingData != null)
                StartReadingData.Invoke();
            // Reads the picked day as a year and a day of year for the current user, and replaces
            // the day table with the result. For 5 March 2024 this asks for year 2024, day 65.
            if (_row != null)
                _historyDataTableDayGamma = Program.DATA_SOURCE.GET_DAY_HISTORY(dayPicker.Value.Year, dayPicker.Value.DayOfYear, _row.id);
        }

        private void historyReader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On error only the message is shown: the tools stay disabled, the wait cursors stay
            // on, and EndReadingData is not raised.
            if (e.Error != null)
            {
                #region ERROR

                MessageBox.Show(Resources.UnableToRetriveDataFromDataSource, Resources._Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;

                #endregion
            }
            else
            {
                // The graph is built before the grid is rebound, so historyData is already filled
                // when the rows are tagged below.
                FillGraphDay();
                try
                {
                    // Any exception from rebinding is swallowed, and the steps below still run.
                    dataGridView.DataSource = _historyDataTableDayGamma.DefaultView;
                }
                catch (Exception)
                {
                }
                dayTools.Enabled = true;
                dataGridView.UseWaitCursor = false;
                graphDoseDay.UseWaitCursor = false;
                // Keeps the grid's current sort direction across reloads. When nothing is sorted
                // yet (SortOrder.None), the rows start in descending order.
                var listSortDirection = dataGridView.SortOrder == SortOrder.Ascending
                    ? ListSortDirection.Ascending
                    : ListSortDirection.Descending;
                // Rows are sorted by nId, and the sort glyph is copied to the visible date column,
                // the only column whose header click sorts.
                dataGridView.Sort(nId, listSortDirection);
                dateTimeDataGridViewTextBoxColumn.HeaderCell.SortGlyphDirection = nId.HeaderCell.SortGlyphDirection;

                long nId1;
                // Each row's Tag gets the historyData entry with the same nId, or stays unset when
                // no entry matches.
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    nId1 = (long)row.Cells["nId"].Value;
                    VisualDataClass fData = CalculateGraph.GetDataById(historyData,nId1);
                    if (fData != null)
                        row.Tag = fData;
                }
            }

            if (EndReadingData != null)
                EndReadingData.Invoke();
            // Chooses the X label format from the major unit ZedGraph picked for the new data,
            // with the same mapping as the zoom handler. Day units show month and day ("M"), month
            // and year units show year and month ("Y"), and finer units show short time ("t").
            switch (graphDoseDay.GraphPane.XAxis.Scale.MajorUnit)
            {
                case DateUnit.Day:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "M";
                    break;
                case DateUnit.Month:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "Y";
                    break;
                case DateUnit.Year:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "Y";
                    break;
                case DateUnit.Hour:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "t";
                    break;
                case DateUnit.Minute:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "t";
                    break;
                case DateUnit.Second:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "t";
                    break;
                case DateUnit.Millisecond:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "t";
                    break;
                default:
                    graphDoseDay.GraphPane.XAxis.Scale.Format = "M";
                    break;
            }
        }

        private void monthHistoryReader_DoWork(object sender, DoWorkEventArgs e)
        {
            if (StartReadingData != null)
                StartReadingData.Invoke();
            if (_row != null)
            {
                // Covers the whole picked month as a day-of-year range. For February 2024, from is
                // 1 February (day 32) and to is 29 February (day 60).
                var from = new DateTime(monthPicker.Value.Year, monthPicker.Value.Month, 1);
                var to = from.AddMonths(1).AddDays(-1);
                var miYearFrom = (short)from.DayOfYear;
                var miYearTo = (short)to.DayOfYear;
                // Fills the month table in place for that range, the picked year and the current
                // user.
                Program.DATA_SOURCE.cumulativeDoseDaysTableAdapter.FillByPK(_historyDataTableMonthGamma, miYearFrom, miYearTo,
                    (short)monthPicker.Value.Year, _row.id, 2);
            }
        }

        private void monthHistoryReader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // As with the day reader, an error leaves the tools disabled and the wait cursor on.
            if (e.Error != null)
            {
                #region ERROR

                MessageBox.Show(Resources.UnableToRetriveDataFromDataSource, Resources._Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;

                #endregion
            }
            else
            {
                // Layout is suspended while the graph is rebuilt and the tools are re-enabled,
                // then resumed once.
                this.SuspendLayout();
                FillGraphMonth();
                monthTools.Enabled = true;
                graphDoseMonth.UseWaitCursor = false;
                ResumeLayout();
            }

            if (EndReadingData != null)
                EndReadingData.Invoke();
        }

        private void yearHistoryReader_DoWork(object sender, DoWorkEventArgs e)
        {
            if (StartReadingData != null)
                StartReadingData.Invoke();
            // Fills the year table in place with the current user's rows for the picked year.
            if (_row != null) Program.DATA_SOURCE.cumulativeDoseMonthsTableAdapter.FillByPK(_historyDataTableYearGamma, _row.id, (short)yearPicker.Value.Year,
                2);
        }

        private void yearHistoryReader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                #region ERROR

                MessageBox.Show(Resources.UnableToRetriveDataFromDataSource, Resources._Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;

                #endregion
            }
            else
            {
                this.SuspendLayout();
                FillGraphYear();
                yearTools.Enabled = true;
                graphDoseYear.UseWaitCursor = false;
                ResumeLayout();
            }
            if (EndReadingData != null)
                EndReadingData.Invoke();
        }

        #endregion

        #region Graph

        private void FillGraphYear()
        {
            // Clearing the point list and GraphObjList first drops the previous bars and the value
            // labels that CreateBarLabels adds to GraphObjList, so labels do not pile up across
            // reloads.
            _cumulativeDoseYearListGamma.Clear();
            graphDoseYear.GraphPane.GraphObjList.Clear();

            // This is a running total: each month's bar shows the dose summed from the first row
            // up to that month. Rows of 2 and 3 give bars of 2 and 5 before unit conversion.
            double doseOnMonth = 0;
            DateTime from;
            Galraro.DimUnits.UnitValue doseBar;
            foreach (RDTDataSet.CumulativeDoseMonthsRow cumulativeDoseMonthRow in _historyDataTableYearGamma.Rows)
            {
                doseOnMonth += cumulativeDoseMonthRow.value;
                from = new DateTime(cumulativeDoseMonthRow.year, cumulativeDoseMonthRow.month, 1);
                // The running total is converted from the current row's units into the configured
                // dose unit for each bar.
                doseBar = new Galraro.DimUnits.UnitValue(doseOnMonth, (Galraro.DimUnits.UnitCode)cumulativeDoseMonthRow.valueUnits).Convert(
                    (Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits);
                _cumulativeDoseYearListGamma.Add(new XDate(from), doseBar.Value);
            }

            // The X range runs from 1 December of the previous year to 1 January of the next, so
            // for 2023 it is 2022-12-01 to 2024-01-01. That leaves a month of room on each side of
            // the twelve bars.
            DateTime x1 = new DateTime(yearPicker.Value.Year, 1, 1).AddMonths(-1);
            DateTime x2 = new DateTime(yearPicker.Value.Year, 1, 1).AddYears(1);
            graphDoseYear.GraphPane.XAxis.Scale.Min = new XDate(x1);
            graphDoseYear.GraphPane.XAxis.Scale.Max = new XDate(x2);

            // AxisChange recomputes the scales before CreateBarLabels positions the labels from
            // the bar values.
            graphDoseYear.AxisChange();
            graphDoseYear.Invalidate();
            // The label format is "F0" followed by the program's dose accuracy, so an accuracy of
            // 3 gives "F03", which means three decimal places.
            BarItem.CreateBarLabels(graphDoseYear.GraphPane, false, "F0" + Program.STD_DOSE_ACCURACY, "Tahoma", 8.0f, Color.Black, false, false, false);

        }

        private void FillGraphMonth()
        {
            _cumulativeDoseMonthListGamma.Clear();
            graphDoseMonth.GraphPane.GraphObjList.Clear();

            // This is a running total over the days of the month, as in FillGraphYear: each bar is
            // the cumulative dose up to that day.
            double x = 0;
            DateTime from;
            Galraro.DimUnits.UnitValue y, ya;
            foreach (RadiationDoseTracker.Database.RDTDataSet.CumulativeDoseDaysRow cumulativeDoseMonthRow in _historyDataTableMonthGamma.Rows)
            {
                x += cumulativeDoseMonthRow.value;
                // The bar date is rebuilt from the year and the day of year. Day 32 of 2024 gives
                // 1 January plus 31 days, which is 1 February.
                from = new DateTime(cumulativeDoseMonthRow.year, 1, 1);
                from = from.AddDays(cumulativeDoseMonthRow.dayOfYear - 1);
                y = new Galraro.DimUnits.UnitValue(x, (Galraro.DimUnits.UnitCode)cumulativeDoseMonthRow.valueUnits);
                ya = y.Convert((Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits, false);
                _cumulativeDoseMonthListGamma.Add(new XDate(from), ya.Value);
            }

            // The X range runs from the last day of the previous month to the first day of the
            // next. For March 2023 that is 28 February to 1 April, a day of room on each side.
            DateTime from1 = new DateTime(monthPicker.Value.Year, monthPicker.Value.Month, 1).AddDays(-1);
            DateTime to1 = new DateTime(monthPicker.Value.Year, monthPicker.Value.Month, 1).AddMonths(1);
            graphDoseMonth.GraphPane.XAxis.Scale.Min = new XDate(from1);
            graphDoseMonth.GraphPane.XAxis.Scale.Max = new XDate(to1);

            graphDoseMonth.AxisChange();
            graphDoseMonth.Invalidate();
            BarItem.CreateBarLabels(graphDoseMonth.GraphPane, false, "F0" + Program.STD_DOSE_ACCURACY, "Tahoma", 8.0f, Color.Black, false, false, false);
        }

        private void FillGraphDay()
        {
            historyData.Clear();
            // Each entry gets its nId and its position in the list as index, so the order returned
            // by Select fixes these positions.
            int iTag = 0;
            foreach (RDTDataSet.HistoryRow item in _historyDataTableDayGamma.Select())
            {
                VisualDataClass vdc = new VisualDataClass
                {
                    row = item,
                    nId = item.nId,
                    index = iTag++
                };
                historyData.Add(vdc);
            }
            // CalculateGraph draws the curves from historyData into graphDoseDay. The click and
            // tooltip handlers expect each drawn point's Tag to be an int index into historyData.
            CalculateGraph calc = new CalculateGraph(historyData);
            calc.DrawGraph(ref graphDoseDay);
        }

        private void InitGraphYear()
        {
            var pane = graphDoseYear.GraphPane;
            pane.Border.IsVisible = false;
            pane.Legend.Border.IsVisible = false;
            pane.IsFontsScaled = false;
            pane.Title.IsVisible = false;
            // Y starts at 0, and the tick labels are formatted by YAxis_ScaleFormatEvent in the
            // configured dose unit.
            pane.YAxis.Scale.Min = 0;

            pane.XAxis.Title.Text = Resources.Date;
            pane.YAxis.Title.Text = Resources.CumulativeDose + " (" + Galraro.DimUnits.Channels.DICTIONARY[Galraro.DimUnits.ChannelCode.Gamma] + ")";

            pane.XAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            pane.YAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();

            pane.XAxis.Title.FontSpec.Size = 12;
            pane.XAxis.Scale.FontSpec.Angle = 90;
            pane.YAxis.Title.FontSpec.Size = 12;

            pane.YAxis.Scale.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;
            pane.YAxis.Title.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;
            pane.YAxis.Scale.FontSpec.Angle = 90;

            pane.YAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsZeroLine = false;
            pane.YAxis.MajorTic.IsOpposite = false;
            pane.YAxis.MinorTic.IsOpposite = false;
            pane.YAxis.ScaleFormatEvent += YAxis_ScaleFormatEvent;
            pane.YAxis.Title.IsOmitMag = true;

            pane.XAxis.Type = AxisType.Date;
            pane.YAxis.Type = AxisType.Linear;
            // One major and one minor step per month with "Y" (year and month) labels, which gives
            // one tick per bar.
            pane.XAxis.Scale.Format = "Y";
            pane.XAxis.Scale.MajorStep = 1;
            pane.XAxis.Scale.MinorStep = 1;
            pane.XAxis.Scale.MajorUnit = DateUnit.Month;
            pane.XAxis.Scale.MinorUnit = DateUnit.Month;

            pane.XAxis.MajorTic.IsAllTics = false;
            pane.XAxis.MinorTic.IsAllTics = false;

            // The bar is created once, bound to _cumulativeDoseYearListGamma. Its legend text is
            // built here, so it keeps the unit extension that was configured when Load ran.
            BarItem gamma = pane.AddBar(Resources.CumulativeDose + 
                " (" + Galraro.DimUnits.Converter.UNITS[(Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits].Ext + ")", 
                _cumulativeDoseYearListGamma, Settings.Default.ColorCumulativeDoseGamma);
            PDTGraphics.FILL_BAR(gamma, Settings.Default.ColorCumulativeDoseGamma);
        }

        private void InitGraphMonth()
        {
            var pane = graphDoseMonth.GraphPane;
            pane.Border.IsVisible = false;
            pane.Legend.Border.IsVisible = false;
            pane.IsFontsScaled = false;
            pane.Title.IsVisible = false;
            pane.YAxis.Scale.Min = 0;

            pane.XAxis.Title.Text = Resources.Date;
            pane.YAxis.Title.Text = Resources.CumulativeDose + " (" + Galraro.DimUnits.Channels.DICTIONARY[Galraro.DimUnits.ChannelCode.Gamma] + ")";

            pane.XAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            pane.YAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();

            pane.XAxis.Title.FontSpec.Size = 12;
            pane.XAxis.Scale.FontSpec.Angle = 90;
            pane.YAxis.Title.FontSpec.Size = 12;

            pane.YAxis.Scale.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;
            pane.YAxis.Title.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;
            pane.YAxis.Scale.FontSpec.Angle = 90;

            pane.YAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsZeroLine = false;

            pane.XAxis.Type = AxisType.Date;
            pane.YAxis.Type = AxisType.Linear;
            // Same setup as the year graph, except there is one tick per day and the labels look
            // like "5 March".
            pane.XAxis.Scale.Format = "d MMMM";

            pane.XAxis.Scale.MajorStep = 1;
            pane.XAxis.Scale.MinorStep = 1;
            pane.XAxis.Scale.MajorUnit = DateUnit.Day;

            pane.XAxis.MajorTic.IsAllTics = false;
            pane.XAxis.MinorTic.IsAllTics = false;

            pane.YAxis.MajorTic.IsOpposite = false;
            pane.YAxis.MinorTic.IsOpposite = false;
            pane.YAxis.ScaleFormatEvent += YAxis_ScaleFormatEvent;
            pane.YAxis.Title.IsOmitMag = true;

            // Bound to _cumulativeDoseMonthListGamma, which FillGraphMonth refills. Its legend
            // unit is fixed at this point, as in InitGraphYear.
            BarItem gamma = pane.AddBar(Resources.CumulativeDose + 
                                        " (" + Galraro.DimUnits.Converter.UNITS[(Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits].Ext + ")", 
                _cumulativeDoseMonthListGamma, Settings.Default.ColorCumulativeDoseGamma);
            PDTGraphics.FILL_BAR(gamma, Settings.Default.ColorCumulativeDoseGamma);
        }

        private void InitGraphDay()
        {
            GraphPane pane = graphDoseDay.GraphPane;
            pane.Border.IsVisible = false;
            pane.Legend.Border.IsVisible = false;
            pane.IsFontsScaled = false;
            pane.Title.IsVisible = false;

            // The time axis uses ZedGraph date values, with hourly major steps and short-time
            // labels. The zoom and completion handlers change the format when the unit changes.
            pane.XAxis.Title.Text = Resources.Time;
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.Format = "t";
            pane.XAxis.Scale.MajorStep = 1;
            pane.XAxis.Scale.MinorStep = 1;
            pane.XAxis.Scale.MajorUnit = DateUnit.Hour;
            pane.XAxis.Title.FontSpec.Size = 12;
            pane.XAxis.Scale.FontSpec.Angle = 90;
            pane.XAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            pane.XAxis.MajorGrid.IsVisible = true;

            // The left Y axis carries cumulative dose, drawn in the cumulative dose colour.
            pane.YAxis.Color = Settings.Default.ColorCumulativeDoseGamma;
            pane.YAxis.Title.Text = Resources.CumulativeDose + " (" + Galraro.DimUnits.Channels.DICTIONARY[Galraro.DimUnits.ChannelCode.Gamma] + ")";
            pane.YAxis.Type = AxisType.Linear;
            pane.YAxis.Scale.Min = 0;
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorTic.IsOpposite = false;
            pane.YAxis.MinorTic.IsOpposite = false;

            pane.YAxis.MajorGrid.IsZeroLine = false;
            pane.YAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            pane.YAxis.Title.FontSpec.Size = 12;
            pane.YAxis.Scale.FontSpec.Angle = 90;
            pane.YAxis.Scale.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;
            pane.YAxis.Title.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;

            // The right Y2 axis carries dose rate, in the rate colour, with its labels turned the
            // other way (-90).
            pane.Y2Axis.Title.Text = Resources.DoseRate + " (" + Galraro.DimUnits.Channels.DICTIONARY[Galraro.DimUnits.ChannelCode.Gamma] + ")";
            pane.Y2Axis.Type = AxisType.Linear;
            pane.Y2Axis.IsVisible = true;
            pane.Y2Axis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            pane.Y2Axis.Title.FontSpec.Size = 12;
            pane.Y2Axis.Scale.FontSpec.FontColor = Settings.Default.ColorDoseRateGamma;
            pane.Y2Axis.Title.FontSpec.FontColor = Settings.Default.ColorDoseRateGamma;
            pane.Y2Axis.Scale.FontSpec.Angle = -90;
            pane.Y2Axis.MajorTic.IsOpposite = false;
            pane.Y2Axis.MinorTic.IsOpposite = false;
            pane.Y2Axis.MajorGrid.IsZeroLine = false;

            // Both axes format their ticks through the unit-aware handlers below. IsOmitMag keeps
            // ZedGraph from adding its own magnitude factor to the titles.
            pane.YAxis.ScaleFormatEvent += YAxis_ScaleFormatEvent;
            pane.YAxis.Title.IsOmitMag = true;
            pane.Y2Axis.ScaleFormatEvent += Y2Axis_ScaleFormatEvent;
            pane.Y2Axis.Title.IsOmitMag = true;
        }

        #endregion

        /// <summary>
        /// Recomputes the axes and redraws whenever the day graph is resized; the two handlers
        /// below do the same for the month and year graphs.
        /// </summary>
        private void graphDose_SizeChanged(object sender, EventArgs e)
        {
            graphDoseDay.AxisChange();
            graphDoseDay.Invalidate();
        }

        private void graphDoseMonth_SizeChanged(object sender, EventArgs e)
        {
            graphDoseMonth.AxisChange();
            graphDoseMonth.Invalidate();
        }

        private void graphDoseYear_SizeChanged(object sender, EventArgs e)
        {
            graphDoseYear.AxisChange();
            graphDoseYear.Invalidate();
        }

        private void dataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            // Rows are auto-sized only for displayed cells, so their heights are recomputed after
            // every scroll and resize.
            dataGridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
        }

        private void dataGridView_Resize(object sender, EventArgs e)
        {
            dataGridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
        }

        private void dayTools_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == printHistoryDay)
            {
                // Fonts are scaled only for the 1500 by 1000 image at 600 dpi, then turned off
                // again so the on-screen graph keeps its fixed font sizes.
                graphDoseDay.GraphPane.IsFontsScaled = true;
                var image = graphDoseDay.GraphPane.GetImage(1500, 1000, 600, PDTGraphics.GRAPH_IS_ANTIALIAS);
                graphDoseDay.GraphPane.IsFontsScaled = false;
                // The print dialog gets the graph image, the picked day, the user string and the
                // loaded day table.
                Print.UserDay day = new Print.UserDay(image, dayPicker.Value, SharedDataSource.GET_FULL_USER_STRING(_row), _historyDataTableDayGamma);
                day.ShowDialog();
            }
            if (e.ClickedItem == exportHistoryDay)
            {
                // Exports the records already loaded for the picked day, under a name such as
                // History[2024_03_05].csv.
                History history = new History();
                foreach (RDTDataSet.HistoryRow item in _historyDataTableDayGamma)
                {
                    history.AddRec(item);
                }
                history.ExportHistory(string.Format("History[{0:yyyy_MM_dd}].csv", dayPicker.Value));
            }
        }

        private void monthTools_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == printHistoryMonth)
            {
                graphDoseMonth.GraphPane.IsFontsScaled = true;
                var image = graphDoseMonth.GraphPane.GetImage(1500, 1000, 600, PDTGraphics.GRAPH_IS_ANTIALIAS);
                graphDoseMonth.GraphPane.IsFontsScaled = false;
                Print.UserMonth month = new Print.UserMonth(image, monthPicker.Value, SharedDataSource.GET_FULL_USER_STRING(_row));
                month.ShowDialog();
            }
            if (e.ClickedItem == exportHistoryMonth)
            {
                History history = new History();
                // The month export reads that month's history from the data source here, on the UI
                // thread, instead of using the cumulative table behind the month graph. The file
                // name looks like History[2024_03].csv.
                var fromYear = Program.DATA_SOURCE.GET_MONTH_HISTORY(monthPicker.Value.Year, monthPicker.Value.Month, _row.id);
                foreach (RDTDataSet.HistoryRow historyRecord in fromYear)
                {
                    history.AddRec(historyRecord);
                }
                history.ExportHistory(string.Format("History[{0:yyyy_MM}].csv", monthPicker.Value));
            }
        }

        private void yearTools_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The year tab has only a print button; clicks on any other item do nothing.
            if (e.ClickedItem != printHistoryYear) return;
            graphDoseYear.GraphPane.IsFontsScaled = true;
            var image = graphDoseYear.GraphPane.GetImage(1500, 1000, 600, PDTGraphics.GRAPH_IS_ANTIALIAS);
            graphDoseYear.GraphPane.IsFontsScaled = false;
            Print.UserYear year = new Print.UserYear(image, yearPicker.Value, SharedDataSource.GET_FULL_USER_STRING(_row));
            year.ShowDialog();
        }

        private void graphDoseDay_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            GraphPane pane = sender.GraphPane;
            pane.YAxis.Scale.MinAuto = false;
            pane.Y2Axis.Scale.MinAuto = false;
            // After every zoom or pan, auto-min is turned off and the Y and Y2 minimums are set to
            // 0, so both axes start at 0.
            pane.YAxis.Scale.Min = 0;
            pane.Y2Axis.Scale.Min = 0;
            // X is clamped to 1 January 1998 at the low end and to one month after now at the high
            // end.
            if (pane.XAxis.Scale.Min <= new XDate(1998, 1, 1))
                pane.XAxis.Scale.Min = new XDate(1998, 1, 1);
            if (pane.XAxis.Scale.Max >= new XDate(DateTime.Now.AddMonths(1)))
                pane.XAxis.Scale.Max = new XDate(DateTime.Now.AddMonths(1));
            var unit = sender.GraphPane.XAxis.Scale.MajorUnit;
            // The format is reset only when ZedGraph's chosen major unit differs from the last
            // one. It uses the same mapping as the handler that runs after a day read.
            if (_currDateUnit != unit)
            {
                switch (unit)
                {
                    case DateUnit.Day:
                        pane.XAxis.Scale.Format = "M";
                        break;
                    case DateUnit.Month:
                        pane.XAxis.Scale.Format = "Y";
                        break;
                    case DateUnit.Year:
                        pane.XAxis.Scale.Format = "Y";
                        break;
                    case DateUnit.Hour:
                        pane.XAxis.Scale.Format = "t";
                        break;
                    case DateUnit.Minute:
                        pane.XAxis.Scale.Format = "t";
                        break;
                    case DateUnit.Second:
                        pane.XAxis.Scale.Format = "t";
                        break;
                    case DateUnit.Millisecond:
                        pane.XAxis.Scale.Format = "t";
                        break;
                    default:
                        pane.XAxis.Scale.Format = "M";
                        break;
                }
                _currDateUnit = unit;
            }
            // Zooming down to millisecond ticks is undone by one zoom-out step.
            if (unit == DateUnit.Millisecond)
                sender.ZoomOut(sender.GraphPane);
            // Point symbols appear only at close zoom. XDate spans are in days, so an X span under
            // 0.05 means under 72 minutes; a Y span under 0.005 also shows them.
            foreach (LineItem curve in graphDoseDay.GraphPane.CurveList)
            {
                curve.Symbol.IsVisible =
                    (graphDoseDay.GraphPane.XAxis.Scale.Max - graphDoseDay.GraphPane.XAxis.Scale.Min) < 0.05 ||
                    (graphDoseDay.GraphPane.YAxis.Scale.Max - graphDoseDay.GraphPane.YAxis.Scale.Min) < 0.005;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Steps the picked day back by one; the picker's ValueChanged handler then starts
            // ReadHistoryDay.
            dayPicker.Value = dayPicker.Value.AddDays(-1);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Steps the picked day forward by one, which also triggers ReadHistoryDay.
            dayPicker.Value = dayPicker.Value.AddDays(1);
        }

          /// <summary>
          /// Repeats the zoom handler's Y and Y2 minimum of 0 on every mouse move over the day
          /// graph.
          /// </summary>
          private void graphDoseDay_MouseMove(object sender, MouseEventArgs e)
        {
            graphDoseDay.GraphPane.YAxis.Scale.MinAuto = false;
            graphDoseDay.GraphPane.Y2Axis.Scale.MinAuto = false;
            graphDoseDay.GraphPane.YAxis.Scale.Min = 0;
            graphDoseDay.GraphPane.Y2Axis.Scale.Min = 0;
        }

        /// <summary>
        /// Because a handler is attached, DataGridView does not show its default error dialog, and
        /// the errors are otherwise ignored.
        /// </summary>
        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            
        }

        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var head = dataGridView.Columns[e.ColumnIndex];
            // Only the date column's header sorts. It toggles the nId sort: ascending becomes
            // descending and anything else becomes ascending. The glyph is then copied to the date
            // header.
            if (head != dateTimeDataGridViewTextBoxColumn) return;
            dataGridView.Sort(nId, nId.HeaderCell.SortGlyphDirection == SortOrder.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
            head.HeaderCell.SortGlyphDirection = nId.HeaderCell.SortGlyphDirection;
        }

        /// <summary>
        /// The one-point highlight curve added by selectPoint, kept so that the next selection can
        /// remove it.
        /// </summary>
        ZedGraph.LineItem curvePount;
        private void graphDoseDay_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Sets the shared default nearest-point tolerance, in pixels, before the search.
                GraphPane.Default.NearestTol = 10;
                CurveItem curve;
                int index;
                bool IsPointInGraph = graphDoseDay.GraphPane.FindNearestPoint(e.Location, out curve, out index);
                if (IsPointInGraph)
                {
                    selectPoint(curve, index);
                    // Only points whose Tag is an int index into historyData are linked to a grid
                    // row; any other point is just highlighted.
                    if (curve[index].Tag != null)
                        if (curve[index].Tag is int)
                        {
                            VisualDataClass visData = historyData[(int)curve[index].Tag];
                            DataGridViewRow findRow = this.findRow(visData.nId);
                            if (findRow != null)
                            {
                                findRow.Selected = true;
                                // When the row is off screen, the grid scrolls so that the row
                                // appears one below the top, or at the top if it is the first row.
                                if (findRow.State != DataGridViewElementStates.Displayed)
                                {
                                    dataGridView.FirstDisplayedScrollingRowIndex = findRow.Index > 0
                                        ? findRow.Index - 1
                                        : findRow.Index;
                                }
                            }
                        }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Searches the grid row by row for the one whose nId cell matches, and returns null when
        /// none does.
        /// </summary>
        private DataGridViewRow findRow(long nId)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                long nId1 = (long)row.Cells["nId"].Value;
                if (nId1 == nId) return row;
            }
            return null;
        }

        private void selectPoint(CurveItem curve, int index)
        {
            // Only one highlight exists at a time, so the previous one is removed first.
            if (curvePount != null)
                graphDoseDay.GraphPane.CurveList.Remove(curvePount);
            PointPairList list1 = new PointPairList {curve[index]};

            // The highlight is a separate curve with no line and a single filled blue circle of
            // size 10 at the picked point. It uses the same Y axis as its source curve so that it
            // lines up with it.
            curvePount = graphDoseDay.GraphPane.AddCurve("", new[] { curve[index].X }, new[] { curve[index].Y }, Color.Blue, SymbolType.Circle);
            curvePount.IsY2Axis = curve.IsY2Axis;
            curvePount.Line.IsVisible = false;
            curvePount.Symbol.Fill.Color = Color.Blue;
            curvePount.Symbol.Fill.Type = FillType.Solid;
            curvePount.Symbol.Size = 10;
            graphDoseDay.Invalidate();
        }

        private string graphDoseDay_PointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            try
            {
                // Builds the tooltip as the record's dateTime followed by the point's Y value, in
                // the dose unit or, for Y2 curves, its paired rate unit. Any failure, such as a
                // point without an int Tag, returns null.
                PointPair point = curve[iPt];
                var visData = historyData[(int)point.Tag];
                var hr = (RDTDataSet.HistoryRow) visData.row;
                Galraro.DimUnits.UnitCode dosePair =
                    (Galraro.DimUnits.UnitCode)
                    Settings.Default.DimensionUnits;
                if (curve.IsY2Axis)
                    dosePair =
                        Galraro.DimUnits.Converter.GET_UNIT_PAIR(dosePair);
                Galraro.DimUnits.UnitValue vl =
                    new Galraro.DimUnits.UnitValue(point.Y, dosePair, true);
                
                return string.Format("{0}: {1}", hr.dateTime, vl);
            }
            catch
            {
                return null;
            }
        }

        private string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // Formats a left-axis tick value in the configured dose unit through
            // UnitValue.ToString(2).
            Galraro.DimUnits.UnitValue b = new Galraro.DimUnits.UnitValue(val, (Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits, true);
            return b.ToString(2);
        }

        private string Y2Axis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // Works like YAxis_ScaleFormatEvent but uses the rate unit paired with the dose unit,
            // matching the Y2 dose-rate curves.
            Galraro.DimUnits.UnitCode pair = Galraro.DimUnits.Converter.GET_UNIT_PAIR(
                (Galraro.DimUnits.UnitCode)Settings.Default.DimensionUnits);
            Galraro.DimUnits.UnitValue b = new Galraro.DimUnits.UnitValue(val, pair, true);
            return b.ToString(2);
        }

        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Header clicks have a row index of -1, so Rows[e.RowIndex] throws and the catch
                // ignores them.
                DataGridViewRow row = dataGridView.Rows[e.RowIndex];
                VisualDataClass cdata = CalculateGraph.GetDataById(historyData, (long) row.Cells["nId"].Value);
                if (cdata == null) return;
                // Rows with no matching entry, or whose entry has no drawn curve, leave the graph
                // unchanged. Otherwise the record's point is highlighted.
                if (cdata.curve == null) return;
                selectPoint(cdata.curve, cdata.iPoint);
            }
            catch
            {
            }
        }
    }
}
