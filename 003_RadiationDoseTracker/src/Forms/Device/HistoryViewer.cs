/*
 * Reads a device's history on a background worker, then shows the records for a chosen date period
 * as a grid and a dose graph that are linked to each other. The Load handler starts historyReader,
 * whose DoWork copies every device record into _fullHistoryDataTable; on completion, Fill selects
 * the picked period into _listHistoryDataTable for the grid and into historyData for the graph.
 * Graph points carry an int Tag that indexes historyData, and each historyData item carries the
 * nId of its row, so a click on either view can highlight the matching item in the other. Closing
 * the form sets _closing and blocks until the worker stops, so a cancelled read is not restarted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ImgLib;
using Galraro.DimUnits;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Forms.Print;
using RadiationDoseTracker.Properties;
using RadiationDoseTracker.Utils;
using RDTShared;
using RDTShared.Utils;
using ZedGraph;

namespace RadiationDoseTracker.Forms.Device
{
    public partial class HistoryViewer : Form
    {
        /// <summary>
        /// Every record the worker read, across all dates. Fill filters it by period and the export
        /// button writes it out in full.
        /// </summary>
        private readonly RDTDataSet.HistoryDataTable _fullHistoryDataTable = new RDTDataSet.HistoryDataTable();
        /// <summary>
        /// Rows of the current period only. It is replaced on each Fill and is both the grid's
        /// source and the table handed to the print form.
        /// </summary>
        private RDTDataSet.HistoryDataTable _listHistoryDataTable;
        /// <summary>
        /// Parallel to the filtered rows: item i has index i, and graph point Tags are read as
        /// positions in this list.
        /// </summary>
        private List<VisualDataClass> historyData = new List<VisualDataClass>();
        private readonly IDeviceClass _deviceClass;
        private readonly DeviceInfo _deviceInfo;
        /// <summary>
        /// Last X-axis major unit seen by the zoom handler, so the tick format is rewritten only
        /// when the unit changes.
        /// </summary>
        private DateUnit _currDateUnit = DateUnit.Hour;

        public HistoryViewer(IDeviceClass deviceClass, DeviceInfo info)
        {
            _deviceClass = deviceClass;
            _deviceInfo = info;
            InitializeComponent();
        }


        /// <summary>
        /// Re-filters rows already read for the new period; it does not query the device again and
        /// runs on the UI thread.
        /// </summary>
        private void ShowHistory()
        {
            DisableControls();
            Fill();
            EnableControls();
        }

        private void HistoryViewer_Load(object sender, EventArgs e)
        {
            // Appends class name and serial to the resource-set caption rather than replacing it.
            Text += _deviceClass.DeviceClassName + "#" + _deviceInfo.SerialNumber;
            // Detaches the designer binding to historyBindingSource; Fill binds the grid to the
            // filtered table's view later.
            dataGridView.DataSource = null;

            DateTime dt = DateTime.Now;
            // End date is today at midnight and start is that many days earlier; with a setting of
            // 7, today 10 May gives 3 May to 10 May.
            dateTimePicker2.Value = new DateTime(dt.Year, DateTime.Now.Month, DateTime.Now.Day);
            dateTimePicker1.Value = dateTimePicker2.Value.AddDays((double)(-Settings.Default.AssigmentHistoryPeriodDefaultInterval));

            InitGraph();
            // Skips the device read when hosted in the designer, where there is no connection.
            if (!DesignMode)
            {
                DisableControls();
                myProgressBar1.Run();
                if (!historyReader.IsBusy)
                {
                    historyReader.RunWorkerAsync();
                }
                else
                {
                    if (!historyReader.CancellationPending)
                    {
                        historyReader.CancelAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread, so it only fills the table and reports progress; the UI is
        /// updated in the completed handler.
        /// </summary>
        private void historyReader_DoWork(object sender, DoWorkEventArgs e)
        {
            List<HistoryRecord> recs = _deviceClass.DeviceConnection.GetHistory(_deviceInfo);
            String deviceClass = _deviceClass.DeviceClassName;

            if (historyReader.CancellationPending)
                return;

            // Starting at 1 makes the last record report 100; with 4 records the reports are 25,
            // 50, 75 and 100.
            double progressCounter = 1;

            Int32 index = 0;
            foreach (HistoryRecord rec in recs)
            {
                if (historyReader.CancellationPending)
                    break;
                historyReader.ReportProgress(Convert.ToInt32((progressCounter/recs.Count)*100));
                progressCounter++;

                RDTDataSet.HistoryRow nRow = _fullHistoryDataTable.NewHistoryRow();
                nRow.BeginEdit();
                {
                    nRow.channel = rec.Channel;
                    nRow.dateTime = rec.DateTime;
                    nRow.linkedDeviceClass = _deviceClass.Guid;
                    nRow.linkedDeviceSN = _deviceInfo.SerialNumber;
                    nRow.type = rec.Type;
                    nRow.value = rec.Value;
                    nRow.valueUnits = rec.ValueUnits;
                    nRow.user = Program.USER.id;
                    // nId numbers rows in the order the device returned them, from 0. It is the
                    // grid's sort key and the link between rows and graph items.
                    nRow.nId = index++;
                    nRow.deviceDose = rec.DeviceDose;
                }
                nRow.EndEdit();
                _fullHistoryDataTable.AddHistoryRow(nRow);
            }

            // A cancelled run returns without the final report, so the bar is not reset before the
            // completed handler sees e.Cancelled.
            if (historyReader.CancellationPending)
                return;
            // The bar is reset to 0 once all rows are in; RunWorkerCompleted then stops it.
            historyReader.ReportProgress(0);
        }

        private void historyReader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The connection context is reset after every run, including failed and cancelled
            // ones.
            _deviceClass.DeviceConnection.ResetConnectionContext();
            myProgressBar1.Stop(100);

            // On error no Fill is done, so the grid and graph keep what they showed before.
            if (e.Error != null)
            {
                MessageBox.Show(Resources.ThereWasErrorWhileProcessingWithThisDevice + ": " + Environment.NewLine +
                                Environment.NewLine + e.Error.Message,
                                Resources._Warning, MessageBoxButtons.OK, MessageBoxIcon.Error);
                EnableControls();
                return;
            }

            if (e.Cancelled)
            {
                // A cancelled run is restarted at once. This pairs with the Load handler, which
                // cancels instead of starting when the worker is still busy, so the form ends up
                // with one fresh read. A run cancelled by closing the form is not restarted.
                if (!_closing)
                    historyReader.RunWorkerAsync();
                EnableControls();
                return;
            }

            Fill();

            // The graph's major unit is set while Fill draws it, so the label format is chosen
            // afterwards; "M" gives month and day, "Y" year and month, "t" short time.
            GraphPane gPane = graphDoseDay.GraphPane;

            switch (gPane.XAxis.Scale.MajorUnit)
            {
                case DateUnit.Day:
                    gPane.XAxis.Scale.Format = "M";
                    break;
                case DateUnit.Month:
                    gPane.XAxis.Scale.Format = "Y";
                    break;
                case DateUnit.Year:
                    gPane.XAxis.Scale.Format = "Y";
                    break;
                case DateUnit.Hour:
                    gPane.XAxis.Scale.Format = "t";
                    break;
                case DateUnit.Minute:
                    gPane.XAxis.Scale.Format = "t";
                    break;
                    
                case DateUnit.Second:
                    gPane.XAxis.Scale.Format = "t";
                    break;
                    
                case DateUnit.Millisecond:
                    gPane.XAxis.Scale.Format = "t";
                    break;
                    
                default:
                    gPane.XAxis.Scale.Format = "M";
                    break;
            }

            EnableControls();
        }

        private void historyReader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            myProgressBar1.Style = ProgressBarStyle.Continuous;
            myProgressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Builds the period view used by both the grid and the graph, and must run on the UI
        /// thread since it rebinds the grid.
        /// </summary>
        private void Fill()
        {
            DateTime dtStart = new DateTime(dateTimePicker1.Value.Year, dateTimePicker1.Value.Month,
                                            dateTimePicker1.Value.Day);
            DateTime dtEnd = new DateTime(dateTimePicker2.Value.Year, dateTimePicker2.Value.Month, dateTimePicker2.Value.Day).AddDays(1);

            // Rows from midnight of the start date and strictly before midnight after the end
            // date, ordered by nId. Example: 1 May to 3 May selects 1 May 00:00 <= t < 4 May
            // 00:00, so the start day is included whole. The dates are pasted into the filter as
            // text, so DateTime.ToString and the DataTable's parsing must agree on the format.
            DataRow[] drs = _fullHistoryDataTable.Select(rDTDataSet.History.dateTimeColumn.ColumnName + " >= '" + dtStart + "' AND " +
                                                  rDTDataSet.History.dateTimeColumn.ColumnName + " < '" + dtEnd + "'", "nId");

            // A new table each time, so rows from an earlier period never remain.
            _listHistoryDataTable = new RDTDataSet.HistoryDataTable();
            historyData.Clear();


            Int32 index = 0;
            foreach (DataRow row in drs)
            {
                // ImportRow copies the row into the list table, while historyData keeps a
                // reference to the original row in the full table.
                _listHistoryDataTable.ImportRow(row);
                RDTDataSet.HistoryRow hRow = (RDTDataSet.HistoryRow) row;
                VisualDataClass item = new VisualDataClass() {nId = hRow.nId, row = row, index = index++};
                historyData.Add(item);
            }

            dataGridView.DataSource = _listHistoryDataTable.DefaultView;
            // Keeps the grid's current direction; before any sort SortOrder is None, which maps to
            // Descending, so the first fill shows the highest nId at the top.
            var d = dataGridView.SortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            dataGridView.Sort(nId, d);
            
            // The date header shows the glyph of the hidden-key nId sort, since date clicks are
            // redirected to nId.
            dateTimeDataGridViewTextBoxColumn.HeaderCell.SortGlyphDirection = nId.HeaderCell.SortGlyphDirection;

            {
                CalculateGraph applGraphDoseDay = new CalculateGraph(historyData);
                applGraphDoseDay.DrawGraph(ref graphDoseDay);
            }
        }

        /// <summary>
        /// Replaces raw codes and values with display text for three columns; other columns show
        /// their bound value unchanged.
        /// </summary>
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            RDTDataSet.HistoryRow hRow =
                (RDTDataSet.HistoryRow) ((DataRowView) dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
            if (e.ColumnIndex == dataGridView.Columns.IndexOf(typeDataGridViewTextBoxColumn))
            {
                // The type code is used as a key into the type names; a code missing from that
                // lookup is not handled here.
                e.Value = Program.DATA_SOURCE.HistoryRecordTypes[hRow.type];
            }
            else if (e.ColumnIndex == dataGridView.Columns.IndexOf(valueDataGridViewTextBoxColumn))
            {
                if (!hRow.IsvalueNull())
                {
                    if (!hRow.IsvalueUnitsNull())
                        try
                        {
                            // Converts the stored value from its recorded unit to the unit chosen
                            // in settings, using the device class dose accuracy.
                            e.Value = Converter.CONVERT(
                                new UnitValue(hRow.value, (UnitCode) hRow.valueUnits, _deviceClass.DoseAccuracy),
                                (UnitCode) Settings.Default.DimensionUnits, true);
                        }
                        catch (Exception)
                        {
                            // A failed conversion shows an empty cell instead of the raw number.
                            e.Value = "";
                        }
                    else
                        e.Value = hRow.value;
                }
            }
            else if (e.ColumnIndex == dataGridView.Columns.IndexOf(channelDataGridViewTextBoxColumn))
            {
                // Channel 0 is treated like a null channel and shown empty.
                if (!hRow.IschannelNull() && hRow.channel != 0)
                    e.Value = Channels.DICTIONARY[(ChannelCode) hRow.channel];
                else
                    e.Value = "";
            }
        }

        /// <summary>
        /// Sets up a date X axis, cumulative dose on the left Y axis and dose rate on the right Y2
        /// axis, each coloured from settings.
        /// </summary>
        private void InitGraph()
        {
            GraphPane myMasterPane = graphDoseDay.GraphPane;
            myMasterPane.Border.IsVisible = false;

            myMasterPane.Legend.Border.IsVisible = false;
            myMasterPane.IsFontsScaled = false;

            myMasterPane.Title.IsVisible = false;

            /// Set the Titles
            myMasterPane.XAxis.Title.Text = Resources.Time;

            myMasterPane.XAxis.Type = AxisType.Date;
            myMasterPane.XAxis.Scale.Format = "t";
            myMasterPane.XAxis.Title.FontSpec.Size = 12;
            myMasterPane.XAxis.Scale.FontSpec.Angle = 90;
            myMasterPane.XAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            myMasterPane.XAxis.MajorGrid.IsVisible = true;

            myMasterPane.YAxis.Color = Settings.Default.ColorCumulativeDoseGamma;
            myMasterPane.YAxis.Title.Text = Resources.CumulativeDose;
            myMasterPane.YAxis.Type = AxisType.Linear;
            myMasterPane.YAxis.Scale.Min = 0;
            myMasterPane.YAxis.MajorGrid.IsVisible = true;
            myMasterPane.YAxis.MajorTic.IsOpposite = false;
            myMasterPane.YAxis.MinorTic.IsOpposite = false;
            myMasterPane.YAxis.MajorGrid.IsZeroLine = false;

            myMasterPane.YAxis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            myMasterPane.YAxis.Title.FontSpec.Size = 12;

            myMasterPane.YAxis.Scale.FontSpec.Angle = 90;
            myMasterPane.YAxis.Scale.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;
            myMasterPane.YAxis.Title.FontSpec.FontColor = Settings.Default.ColorCumulativeDoseGamma;

            myMasterPane.Y2Axis.Title.Text = Resources.DoseRate;
            myMasterPane.Y2Axis.Type = AxisType.Linear;
            myMasterPane.Y2Axis.IsVisible = true;
            myMasterPane.Y2Axis.Scale.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
            myMasterPane.Y2Axis.Title.FontSpec.Size = 12;

            myMasterPane.Y2Axis.Scale.FontSpec.FontColor = Settings.Default.ColorDoseRateGamma;
            myMasterPane.Y2Axis.Title.FontSpec.FontColor = Settings.Default.ColorDoseRateGamma;
            myMasterPane.Y2Axis.Scale.FontSpec.Angle = -90;
            myMasterPane.Y2Axis.MajorTic.IsOpposite = false;
            myMasterPane.Y2Axis.MinorTic.IsOpposite = false;
            myMasterPane.Y2Axis.MajorGrid.IsZeroLine = false;


            // Tick labels are built by the format events below, so the magnitude suffix is omitted
            // from the axis titles.
            myMasterPane.YAxis.ScaleFormatEvent += YAxis_ScaleFormatEvent;
            myMasterPane.YAxis.Title.IsOmitMag = true;
            myMasterPane.Y2Axis.ScaleFormatEvent += Y2Axis_ScaleFormatEvent;
            myMasterPane.Y2Axis.Title.IsOmitMag = true;
        }

        #region Control handlers

        /// <summary>
        /// Locks the period pickers and toolbar and shows a wait cursor while data is loaded or
        /// refiltered.
        /// </summary>
        private void DisableControls()
        {
            tableLayoutPanel4.Enabled = false;
            dataGridView.UseWaitCursor = true;
            graphDoseDay.UseWaitCursor = true;
        }

        private void EnableControls()
        {
            tableLayoutPanel4.Enabled = true;
            dataGridView.UseWaitCursor = false;
            graphDoseDay.UseWaitCursor = false;
        }

        private void dayTools_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == printHistoryDay)
            {
                // Fonts are scaled only while rendering the 1500x1000 image at 600 dpi and are
                // then restored for the on-screen graph.
                graphDoseDay.GraphPane.IsFontsScaled = true;
                var img = graphDoseDay.GraphPane.GetImage(1500, 1000, 600, PDTGraphics.GRAPH_IS_ANTIALIAS);
                graphDoseDay.GraphPane.IsFontsScaled = false;

                // The print form gets the current period table and the raw picker values, so it
                // reflects the last Fill and not unapplied picker changes.
                LiveHistory historyDayForm = new LiveHistory(img, _listHistoryDataTable, dateTimePicker1.Value,
                                                             dateTimePicker2.Value,
                                                             _deviceClass, _deviceInfo);
                historyDayForm.ShowDialog();
            }
            else if (e.ClickedItem == exportHistory)
            {
                // Exports every record read from the device, not just the selected period, to
                // History.csv in the current working directory.
                History rdtReports = new History();
                foreach (RDTDataSet.HistoryRow row in _fullHistoryDataTable)
                {
                        rdtReports.AddRec(row);
                }
                rdtReports.ExportHistory(String.Format("History.csv"));
            }
            else if (e.ClickedItem == setPeriod)
            {
                ShowHistory();
            }
        }

        /// <summary>
        /// Keeps zoom within bounds: both Y axes start at 0 with automatic maxima, and X stays
        /// between 1 Jan 1998 and one month after now.
        /// </summary>
        private void graphDoseDay_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            GraphPane pane = sender.GraphPane;

            pane.YAxis.Scale.MinAuto = false;
            pane.Y2Axis.Scale.MinAuto = false;
            pane.YAxis.Scale.Min = 0;
            pane.Y2Axis.Scale.Min = 0;
            
            pane.YAxis.Scale.MaxAuto = true;
            pane.Y2Axis.Scale.MaxAuto = true;

            if (pane.XAxis.Scale.Min <= new XDate(1998, 1, 1))
            {
                pane.XAxis.Scale.Min = new XDate(1998, 1, 1);
            }

            if (pane.XAxis.Scale.Max >= new XDate(DateTime.Now.AddMonths(1)))
            {
                pane.XAxis.Scale.Max = new XDate(DateTime.Now.AddMonths(1));
            }

            foreach (LineItem curve in graphDoseDay.GraphPane.CurveList)
            {
                // X values are XDate days, so 0.05 is 72 minutes: symbols show when the visible
                // span is shorter than that or the Y span is under 0.005.
                curve.Symbol.IsVisible = (graphDoseDay.GraphPane.XAxis.Scale.Max - graphDoseDay.GraphPane.XAxis.Scale.Min <
                                          0.05) || (graphDoseDay.GraphPane.YAxis.Scale.Max - graphDoseDay.GraphPane.YAxis.Scale.Min <
                                                    0.005);
            }
            DateUnit dateUnit = sender.GraphPane.XAxis.Scale.MajorUnit;
            if (_currDateUnit != dateUnit)
            {
                switch (dateUnit)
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
                _currDateUnit = dateUnit;
            }
            // At millisecond scale the graph zooms back out one step.
            if (dateUnit == DateUnit.Millisecond)
            {
                sender.ZoomOut(sender.GraphPane);
            }
        }

        /// <summary>
        /// Handles both pickers; Set period is disabled while the start date is after the end date.
        /// </summary>
        private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            setPeriod.Enabled = dateTimePicker1.Value <= dateTimePicker2.Value;
        }

        /// <summary>
        /// The date column is sortable only programmatically; a click sorts by nId in the opposite
        /// direction and copies its glyph to the date header.
        /// </summary>
        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewColumn clickedColumn = dataGridView.Columns[e.ColumnIndex];
            if (clickedColumn == dateTimeDataGridViewTextBoxColumn)
            {
                dataGridView.Sort(nId, nId.HeaderCell.SortGlyphDirection != SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
                clickedColumn.HeaderCell.SortGlyphDirection = nId.HeaderCell.SortGlyphDirection;
            }
        }

        /// <summary>
        /// Clicking a cell highlights the matching graph point. Any failure, such as a header click
        /// with row index -1 or a row with no plotted point, is ignored.
        /// </summary>
        private void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                DataGridViewRow row = dataGridView.Rows[e.RowIndex];
                VisualDataClass data = CalculateGraph.GetDataById(historyData, (long)row.Cells["nId"].Value);

                if (data != null && data.curve != null)
                {
                    selectPoint(data.curve, data.iPoint);
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Finds the point within 10 pixels of the click, highlights it and selects and scrolls to
        /// its grid row. The tolerance is set on GraphPane.Default, not this pane.
        /// </summary>
        private void graphDoseDay_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                GraphPane.Default.NearestTol = 10;
                CurveItem curve;
                Int32 index;

                bool result = graphDoseDay.GraphPane.FindNearestPoint(e.Location, out curve, out index);
                if (result)
                {
                    selectPoint(curve, index);
                    
                    if (curve[index].Tag != null && curve[index].Tag is int)
                    {
                        // The Tag is a position in historyData, from which the item's nId locates
                        // the grid row.
                        VisualDataClass data = historyData[(int)curve[index].Tag];
                        DataGridViewRow row = findRow(data.nId);
                        if (row != null)
                        {
                            row.Selected = true;
                            if (row.State != DataGridViewElementStates.Displayed)
                            {
                                // Scrolls so the row above is the first shown, keeping the
                                // selected row one line down from the top.
                                dataGridView.FirstDisplayedScrollingRowIndex = row.Index > 0 ? row.Index - 1 : row.Index;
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
        /// Linear scan over the grid rows currently bound; returns null when the nId is not in the
        /// shown period.
        /// </summary>
        private DataGridViewRow findRow(long nId)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                long value = (long)row.Cells["nId"].Value;
                if (value == nId)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// The single highlight curve; at most one highlighted point exists, since each selection
        /// removes the previous one.
        /// </summary>
        private LineItem curvePount;

        private void selectPoint(CurveItem curve, Int32 index)
        {
            if (curvePount != null)
            {
                graphDoseDay.GraphPane.CurveList.Remove(curvePount);
            }
                
            PointPairList list = new PointPairList();
            list.Add(curve[index]);
            // Adds a one-point blue circle on the same axis as the source curve; the added point
            // has no Tag, unlike data points.
            curvePount = graphDoseDay.GraphPane.AddCurve("", new[] { curve[index].X }, new[] { curve[index].Y }, Color.Blue, SymbolType.Circle);
            curvePount.IsY2Axis = curve.IsY2Axis;
            curvePount.Line.IsVisible = false;
            curvePount.Symbol.Fill.Color = Color.Blue;
            curvePount.Symbol.Fill.Type = FillType.Solid;
            curvePount.Symbol.Size = 10;
            graphDoseDay.Invalidate();
        }

        /// <summary>
        /// Builds the tooltip as the record's date and value; Y2 points use the unit paired with
        /// the configured one. Any failure, such as a point without an int Tag, returns null.
        /// </summary>
        private string graphDoseDay_PointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, Int32 iPt)
        {
            try
            {
                PointPair point = curve[iPt];
                VisualDataClass item = historyData[(int)point.Tag];

                RDTDataSet.HistoryRow row = (RDTDataSet.HistoryRow)item.row;
                UnitCode unity = (UnitCode)Settings.Default.DimensionUnits;
                if (curve.IsY2Axis)
                    unity = Converter.GET_UNIT_PAIR(unity);

                UnitValue val = new UnitValue(point.Y, unity, true);
                return String.Format("{0}: {1}", row.dateTime, val);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Tick labels for the left axis in the configured dimension unit, with 2 decimals.
        /// </summary>
        private String YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, Int32 index)
        {
            UnitValue unityValue = new UnitValue(val, (UnitCode)Settings.Default.DimensionUnits, true);
            return unityValue.ToString(2);
        }

        /// <summary>
        /// Tick labels for the right axis in the unit paired with the configured one.
        /// </summary>
        private String Y2Axis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, Int32 index)
        {
            UnitCode unity = Converter.GET_UNIT_PAIR((UnitCode)Settings.Default.DimensionUnits);
            UnitValue unityValue = new UnitValue(val, unity, true);
            return unityValue.ToString(2);
        }

        /// <summary>
        /// Set on close so the completed handler does not restart a cancelled read.
        /// </summary>
        private bool _closing;

        private void HistoryViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            _closing = true;
            Cancel();
        }

        /// <summary>
        /// Requests cancellation and waits for the worker to finish. DoEvents is needed because the
        /// completed callback is posted to the UI thread and IsBusy only clears when it runs;
        /// without it the loop would never end.
        /// </summary>
        public void Cancel()
        {
            historyReader.CancelAsync();

            while (historyReader.IsBusy)
            {
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
            }
        }

        #endregion
    }
}
