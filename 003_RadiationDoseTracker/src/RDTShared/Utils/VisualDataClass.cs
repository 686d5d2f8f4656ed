/*
 * Holds one history record's data row and grid row, plus the curve and point index that are set
 * when the graph is drawn.
 */
using System.Data;
using System.Windows.Forms;
using ZedGraph;

namespace RDTShared.Utils
{
    public class VisualDataClass
    {
        public int index { get; set; }
        public long nId { get; set; }
        public CurveItem curve { get; set; }
        public int iPoint { get; set; }
        public DataGridViewRow dataGridViewRow { get; set; }
        public DataRow row { get; set; }

        public bool Equals(long other)
        {
            return nId == other;
        }
    }
}
