// Stand-in for the report rendering of Microsoft.Reporting.WinForms (Microsoft ReportViewer, not
// served by a registry). With no report definition to follow, a report is laid out plainly: its
// title, one "name: value" line per parameter, then one table per data source (a header row of the
// item properties, one row per item; image bytes are drawn as images). The same layout is drawn on
// screen and on printed pages.

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    internal class ReportPages
    {
        private const float _PADDING = 3;
        private static readonly Font _TITLE_FONT = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
        private static readonly Font _TEXT_FONT = new Font(FontFamily.GenericSansSerif, 9f);
        private static readonly Font _HEADER_FONT = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);

        /// <summary>
        /// One line of the layout: a text line (one cell, no border) or a table row (bordered cells
        /// holding text or an image).
        /// </summary>
        private class Line
        {
            public object[] Cells;
            public Font Font;
            public bool IsTableRow;
        }

        private readonly List<Line> _lines = new List<Line>();

        public ReportPages(LocalReport report)
        {
            Title = _SHORT_NAME(report.ReportEmbeddedResource);
            if (Title != string.Empty)
                _lines.Add(new Line { Cells = new object[] { Title }, Font = _TITLE_FONT });

            foreach (ReportParameter parameter in report.Parameters)
                _lines.Add(new Line { Cells = new object[] { parameter.Name + ": " + parameter.Value }, Font = _TEXT_FONT });

            foreach (ReportDataSource source in report.DataSources)
            {
                // The designer may add an empty source of the same name before the form sets its data.
                if (source.Value == null)
                    continue;

                PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(source.Value);
                var header = new object[properties.Count];
                for (int i = 0; i < properties.Count; i++)
                    header[i] = properties[i].DisplayName;
                _lines.Add(new Line { Cells = header, Font = _HEADER_FONT, IsTableRow = true });

                var items = ListBindingHelper.GetList(source.Value) as IEnumerable;
                if (items == null)
                    continue;
                foreach (object item in items)
                {
                    var cells = new object[properties.Count];
                    for (int i = 0; i < properties.Count; i++)
                        cells[i] = _CELL(properties[i].GetValue(item));
                    _lines.Add(new Line { Cells = cells, Font = _TEXT_FONT, IsTableRow = true });
                }
            }
        }

        /// <summary>
        /// Report title, taken from the definition's manifest name ("A.B.Report.rdlc" gives "Report").
        /// </summary>
        public string Title { get; private set; }

        public int Count
        {
            get { return _lines.Count; }
        }

        /// <summary>
        /// Height of the whole layout drawn at the given width.
        /// </summary>
        public float Height(Graphics g, float width)
        {
            float height = 0;
            foreach (Line line in _lines)
                height += _MEASURE(g, line, width);
            return height;
        }

        /// <summary>
        /// Draws the lines from <paramref name="first"/> on while they fit in the area and returns the
        /// index of the first line left over. At least one line is drawn, so a line taller than a page
        /// cannot stop the printing.
        /// </summary>
        public int Draw(Graphics g, RectangleF area, int first)
        {
            float y = area.Top;
            int index = first;
            while (index < _lines.Count)
            {
                Line line = _lines[index];
                float height = _MEASURE(g, line, area.Width);
                if (y + height > area.Bottom && index > first)
                    break;
                _DRAW(g, line, new RectangleF(area.Left, y, area.Width, height));
                y += height;
                index++;
            }
            return index;
        }

        private static float _MEASURE(Graphics g, Line line, float width)
        {
            float cellWidth = width / line.Cells.Length;
            float height = 0;
            foreach (object cell in line.Cells)
            {
                var image = cell as Image;
                float cellHeight = image != null
                                       ? (cellWidth - 2 * _PADDING) * image.Height / image.Width
                                       : g.MeasureString((string) cell, line.Font, (int) (cellWidth - 2 * _PADDING)).Height;
                height = Math.Max(height, cellHeight + 2 * _PADDING);
            }
            return height;
        }

        private static void _DRAW(Graphics g, Line line, RectangleF bounds)
        {
            float cellWidth = bounds.Width / line.Cells.Length;
            for (int i = 0; i < line.Cells.Length; i++)
            {
                var cell = new RectangleF(bounds.Left + i * cellWidth, bounds.Top, cellWidth, bounds.Height);
                var inner = RectangleF.Inflate(cell, -_PADDING, -_PADDING);
                if (line.IsTableRow)
                {
                    if (line.Font == _HEADER_FONT)
                        g.FillRectangle(Brushes.Gainsboro, cell);
                    g.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
                }

                var image = line.Cells[i] as Image;
                if (image != null)
                    g.DrawImage(image, inner.X, inner.Y, inner.Width, inner.Width * image.Height / image.Width);
                else
                    g.DrawString((string) line.Cells[i], line.Font, Brushes.Black, inner);
            }
        }

        /// <summary>
        /// Image bytes become an image, anything else its text.
        /// </summary>
        private static object _CELL(object value)
        {
            var bytes = value as byte[];
            if (bytes != null)
            {
                try
                {
                    // The stream stays open: GDI+ reads from it while the image lives.
                    return Image.FromStream(new MemoryStream(bytes));
                }
                catch (ArgumentException)
                {
                    return string.Empty;
                }
            }
            if (value is Image)
                return value;
            return value == null || value is DBNull ? string.Empty : Convert.ToString(value);
        }

        private static string _SHORT_NAME(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                return string.Empty;
            string name = resourceName.EndsWith(".rdlc", StringComparison.OrdinalIgnoreCase)
                              ? resourceName.Substring(0, resourceName.Length - 5)
                              : resourceName;
            return name.Substring(name.LastIndexOf('.') + 1);
        }
    }
}
