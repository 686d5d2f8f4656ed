/*
 * Turns a list of history records into ZedGraph curves for a daily dose chart: cumulative dose on
 * the main Y axis, dose rate on Y2, and grey dashed "unassigned" segments that bridge breaks in
 * the data. DrawGraph walks the records once in list order. It splits the cumulative and dose-rate
 * series into separate point lists whenever a stop-type event or a backward time jump occurs, then
 * sets the axis ranges and calls setDayGraphCurves to turn each list into a curve. Each point
 * carries its record's index as a Tag, which setDayGraphCurves uses to write the curve and point
 * position back into the matching VisualDataClass.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZedGraph;
using RadiationDoseTracker.Database;
using Galraro.DimUnits;
using RadiationDoseTracker.Utils;

namespace RDTShared.Utils
{
    class CalculateGraph
    {
        /// <summary>
        /// Records in drawing order. An entry's index must equal its position in this list, because
        /// setDayGraphCurves looks records up by the index stored in point tags.
        /// </summary>
        private List<VisualDataClass> _historyData;
        /// <summary>
        /// Cumulative dose segments. Each list becomes its own curve, so a break in the data leaves
        /// a gap instead of a joining line.
        /// </summary>
        public List<PointPairList> _cumulativeDoseDayListsGamma = new List<PointPairList>();
        /// <summary>
        /// Running total of ACCUMULATED_DOSE_DELTA values, reset to zero at the start of each
        /// DrawGraph.
        /// </summary>
        private double _cumulativeDoseDay = 0;

        public readonly List<PointPairList> _doseRateDayListsGamma = new List<PointPairList>();
        /// <summary>
        /// Grey bridge segments, each running from the last cumulative point before a break to the
        /// first cumulative point after it.
        /// </summary>
        public readonly List<PointPairList> _unusedDoseDayListsGamma = new List<PointPairList>();
        private readonly List<LineItem> _curves = new List<LineItem>();

        public CalculateGraph(List<VisualDataClass> historyData)
        {
            _historyData = historyData;
        }

        /// <summary>
        /// Rebuilds all three segment lists from scratch, so it can be called again after the
        /// history changes. The control is only used through the ref parameter and is never
        /// replaced.
        /// </summary>
        public void DrawGraph(ref ZedGraphControl graphDoseDay)
        {
            _cumulativeDoseDayListsGamma.Clear();
            _doseRateDayListsGamma.Clear();
            _unusedDoseDayListsGamma.Clear();

            _cumulativeDoseDay = 0;

            double _doseRateDayMax = 0;
            DateTime? xMin = null, xMax = null;
            DateTime lastDate = DateTime.MinValue;
            // Dose-rate readings are converted to the unit paired with the configured dose unit,
            // while cumulative dose is converted to the configured unit itself.
            UnitCode doseRateDayUnits = Converter.GET_UNIT_PAIR((UnitCode)RadiationDoseTracker.Properties.Settings.Default.DimensionUnits);
            // Before any dose point these stay at 0 and the current time, so a bridge opened
            // before the first delta starts from there.
            double lastCumulativeValue = 0; DateTime lastCumulativeTime = DateTime.Now; DateTime lastDoseRateTime = DateTime.Now;

            // Set by a break and cleared by the next dose delta, which closes the pending bridge.
            bool overload = false;

            PointPairList currentCumulativeGamma = new PointPairList();
            PointPairList currentDoseRateGamma = new PointPairList();
            PointPairList unusedGroup = new PointPairList();
            for (int i = 0; i < _historyData.Count; i++)
            {
                VisualDataClass pr = _historyData[i];
                RDTDataSet.HistoryRow hr = (RDTDataSet.HistoryRow)pr.row;
                // Rows with a null value are skipped altogether, so they neither widen the axis
                // range nor act as breaks, even when they are stop-type events.
                if (hr.IsvalueNull())
                    continue;

                if (xMin == null || hr.dateTime < xMin)
                    xMin = hr.dateTime;

                if (xMax == null || hr.dateTime > xMax)
                {
                    xMax = hr.dateTime;
                }

                // A timestamp earlier than the previous row's counts as a break. Open segments are
                // closed, and a bridge starts at the last cumulative point unless one is already
                // open.
                if (hr.dateTime < lastDate)
                {
                    if (unusedGroup.Count == 0)
                    {
                        unusedGroup.Add(new XDate(lastCumulativeTime), lastCumulativeValue);
                    }
                    if (currentCumulativeGamma.Count > 0)
                    {
                        _cumulativeDoseDayListsGamma.Add(currentCumulativeGamma);
                        currentCumulativeGamma = new PointPairList();
                    }
                    if (currentDoseRateGamma.Count > 0)
                    {
                        _doseRateDayListsGamma.Add(currentDoseRateGamma);
                        currentDoseRateGamma = new PointPairList();
                    }
                    overload = true;
                }
                lastDate = hr.dateTime;

                switch (hr.type)
                {
                    case HistoryRecordType_Base.USER_ASSIGN_DEVICE:
                        break;
                    case HistoryRecordType_Base.DETECTION_START:
                        break;
                    case HistoryRecordType_Base.DEVICE_ON:
                        break;

                    // Any of these events ends the current segments. Each one also appends the
                    // last cumulative point to the bridge, so several consecutive events add
                    // repeated points.
                    case HistoryRecordType_Base.USER_DETACH_DEVICE:
                    case HistoryRecordType_Base.DETECTION_STOP:
                    case HistoryRecordType_Base.DEVICE_OFF:
                    case HistoryRecordType_Base.SET_TIME:

                        if (currentCumulativeGamma.Count > 0)
                        {
                            _cumulativeDoseDayListsGamma.Add(currentCumulativeGamma);
                            currentCumulativeGamma = new PointPairList();
                        }

                        if (currentDoseRateGamma.Count > 0)
                        {
                            _doseRateDayListsGamma.Add(currentDoseRateGamma);
                            currentDoseRateGamma = new PointPairList();
                        }

                        unusedGroup.Add(new XDate(lastCumulativeTime), lastCumulativeValue);
                        overload = true;
                        break;

                    case HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA:
                        // The total sums raw values as they arrive, and then the whole total is
                        // converted using this row's unit.
                        _cumulativeDoseDay += hr.value;
                        {
                            UnitValue v = Converter.CONVERT(new UnitValue(_cumulativeDoseDay, (UnitCode)hr.valueUnits), (UnitCode)RadiationDoseTracker.Properties.Settings.Default.DimensionUnits);
                            // This is the first delta after a break, so the bridge gets this point
                            // as its end and is stored. For example, with a last point of (10:00,
                            // 5) and this one at (12:00, 5.2), the grey segment runs between them.
                            if (overload)
                            {
                                if (unusedGroup.Count > 0)
                                {
                                    unusedGroup.Add(new XDate(hr.dateTime), v.Value);
                                    _unusedDoseDayListsGamma.Add(unusedGroup);
                                    unusedGroup = new PointPairList();
                                }
                                overload = false;
                            }
                            PointPair pCGamma = new PointPair(new XDate(hr.dateTime), v.Value);
                            // The tag links this point back to its record for setDayGraphCurves.
                            pCGamma.Tag = pr.index;

                            currentCumulativeGamma.Add(pCGamma);
                            lastCumulativeValue = v.Value;
                            lastCumulativeTime = hr.dateTime;
                            break;
                        }

                    case HistoryRecordType_Base.DOSE_RATE:
                        {
                            UnitValue v = Converter.CONVERT(new UnitValue(hr.value, (UnitCode)hr.valueUnits), doseRateDayUnits);
                            PointPair pCGamma = new PointPair(new XDate(hr.dateTime), v.Value);
                            pCGamma.Tag = pr.index;

                            currentDoseRateGamma.Add(pCGamma);
                            // The maximum only moves when a reading more than doubles it. With a
                            // maximum of 3, a reading of 5 leaves it at 3, while a reading of 7
                            // sets it to 7.
                            if (v.Value > _doseRateDayMax && v.Value > _doseRateDayMax * 2)
                                _doseRateDayMax = v.Value;
                            lastDoseRateTime = hr.dateTime;
                            break;
                        }
                }
            }

            // Flushes the last open segment. An empty list is still added when no segment exists,
            // so each kind always yields at least one curve and its legend entry.
            if (currentCumulativeGamma.Count > 0 || _cumulativeDoseDayListsGamma.Count == 0)
            {
                _cumulativeDoseDayListsGamma.Add(currentCumulativeGamma);
            }

            if (currentDoseRateGamma.Count > 0 || _doseRateDayListsGamma.Count == 0)
            {
                _doseRateDayListsGamma.Add(currentDoseRateGamma);
            }

            // A bridge left open at the end has a start point but no end from a later delta, and
            // it is drawn only if it holds at least two points.
            if (unusedGroup.Count > 1)
            {
                _unusedDoseDayListsGamma.Add(unusedGroup);
            }

            // Midnight of today, used as the fallback day when there are no points.
            DateTime xEmptyDay = DateTime.Now;
            xEmptyDay = xEmptyDay - xEmptyDay.TimeOfDay;
            // With a single date the axis would have no width, so it spans the whole day of that
            // date, or today when there is no point.
            if (xMin == xMax)
            {
                xEmptyDay = (xMin ?? xEmptyDay).Date;
                xMin = null;
                xMax = null;
            }
            graphDoseDay.GraphPane.XAxis.Scale.Min = new XDate(xMin ?? xEmptyDay);
            graphDoseDay.GraphPane.XAxis.Scale.Max = new XDate(xMax ?? (xEmptyDay + TimeSpan.FromDays(1)));

            // Leaves headroom above the dose-rate curve: a maximum of 0.2 puts the Y2 top at 1.4.
            // With no positive reading the scale is left unchanged.
            if (_doseRateDayMax > 0)
                graphDoseDay.GraphPane.Y2Axis.Scale.Max = _doseRateDayMax * 7;

            // Curves are built after the scale is set, and AxisChange must follow them so ZedGraph
            // recalculates the axes for the new curves before Invalidate repaints.
            setDayGraphCurves(ref graphDoseDay);

            graphDoseDay.AxisChange();
            graphDoseDay.Invalidate();
        }

        /// <summary>
        /// Replaces every curve on the pane, in this order: dose-rate lists as thin curves on Y2,
        /// cumulative lists as thick filled curves on Y, and bridge lists as thin grey dashed
        /// filled curves. Only the first curve of each kind shows a legend label, so split segments
        /// share one legend entry.
        /// </summary>
        private void setDayGraphCurves(ref ZedGraphControl graphDoseDay)
        {
            GraphPane myPane = graphDoseDay.GraphPane;
            myPane.CurveList.Clear();
            _curves.Clear();

            bool labelVisible;

            labelVisible = true;
            foreach (PointPairList list in _doseRateDayListsGamma)
            {
                var curveGamma = myPane.AddCurve(RadiationDoseTracker.Properties.Resources.DoseRate + " (" + Channels.DICTIONARY[ChannelCode.GAMMA] + ")", list, RadiationDoseTracker.Properties.Settings.Default.ColorDoseRateGamma, SymbolType.Square);
                curveGamma.Symbol.IsVisible = false;
                curveGamma.Symbol.Fill = new Fill(System.Drawing.Color.White);
                curveGamma.Label.IsVisible = labelVisible;
                labelVisible = false;
                curveGamma.IsY2Axis = true;
                curveGamma.Label.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
                curveGamma.Line.IsAntiAlias = true;
                curveGamma.Line.Width = PDTGraphics.LINE_WIDTH_THIN;
                _curves.Add(curveGamma);
            }

            labelVisible = true;
            foreach (PointPairList list in _cumulativeDoseDayListsGamma)
            {
                var curveGamma = myPane.AddCurve(RadiationDoseTracker.Properties.Resources.CumulativeDose + " (" + Channels.DICTIONARY[ChannelCode.GAMMA] + ")", list, RadiationDoseTracker.Properties.Settings.Default.ColorCumulativeDoseGamma, SymbolType.Circle);
                curveGamma.Symbol.IsVisible = false;
                curveGamma.Symbol.Fill = new Fill(System.Drawing.Color.White);
                curveGamma.Label.IsVisible = labelVisible;
                labelVisible = false;
                curveGamma.Label.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
                curveGamma.Line.IsAntiAlias = true;
                curveGamma.Line.Width = PDTGraphics.LINE_WIDTH_THICK;
                curveGamma.Line.Fill = PDTGraphics.MAKE_FILL(RadiationDoseTracker.Properties.Settings.Default.ColorCumulativeDoseGamma);
                curveGamma.Line.StepType = StepType.NonStep;
                _curves.Add(curveGamma);
            }

            labelVisible = true;
            foreach (PointPairList list in _unusedDoseDayListsGamma)
            {
                var curve = myPane.AddCurve(RadiationDoseTracker.Properties.Resources.Unassigned, list, System.Drawing.Color.DarkGray, SymbolType.None);
                curve.Symbol.IsVisible = false;
                curve.Label.FontSpec = PDTGraphics.GRAPH_BASE_FONT_SPEC.Clone();
                curve.Label.IsVisible = labelVisible;
                labelVisible = false;
                curve.Line.IsAntiAlias = true;
                curve.Line.Width = PDTGraphics.LINE_WIDTH_THIN;
                curve.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
                curve.Line.Fill = PDTGraphics.MAKE_FILL(System.Drawing.Color.LightGray);
                curve.Line.StepType = StepType.NonStep;

                _curves.Add(curve);
            }

            // Writes each tagged point's curve and position back to its record. For example, the
            // third point of a curve tagged 7 sets _historyData[7].iPoint to 2. Bridge points
            // carry no tag and are skipped.
            foreach (CurveItem curve in myPane.CurveList)
            {
                for (int i = 0; i < curve.Points.Count; i++)
                {
                    PointPair pp = curve.Points[i];
                    if (pp.Tag != null && pp.Tag is int)
                    {
                        VisualDataClass pr = _historyData[(int)pp.Tag];
                        pr.curve = curve;
                        pr.iPoint = i;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first record with the given nId, or null when none
        /// matches.
        /// </summary>
        public static VisualDataClass GetDataById(List<VisualDataClass> list, long nId)
        {
            foreach (var visualDataClass in list)
            {
                if (visualDataClass.nId == nId)
                {
                    return visualDataClass;
                }
            }
            return null;
        }
    }
}
