/*
 * Shared drawing settings for ZedGraph charts: line styles, widths, sizes and fonts, plus helpers
 * that give bars and curves a translucent fill in a chosen colour.
 */
namespace RadiationDoseTracker.Utils
{
    public static class PDTGraphics
    {
        public const System.Drawing.Drawing2D.DashStyle AVG_LINE_STYLE = System.Drawing.Drawing2D.DashStyle.Solid;
        public const System.Drawing.Drawing2D.DashStyle MIN_LINE_STYLE = System.Drawing.Drawing2D.DashStyle.Dash;
        public const System.Drawing.Drawing2D.DashStyle MAX_LINE_STYLE = System.Drawing.Drawing2D.DashStyle.Dot;
        public const float LINE_WIDTH_THICK = 3f;
        public const float LINE_WIDTH_THIN = 2f;
        public const float SYMBOL_SIZE = 5.5f;
        /// <summary>
        /// Alpha value used by MAKE_FILL, out of 255, so fills stay mostly transparent.
        /// </summary>
        public const int COLOR_TRANSPARENCY = 30;
        public const float FONT_SIZE = 12f;
        public static ZedGraph.Border ZERO_BORDER = new ZedGraph.Border(false, System.Drawing.Color.White, 0f);
        public const int GRAPH_WIDTH = 1500;
        public const int GRAPH_HEIGHT = 1000;
        public const int GRAPH_DPI = 600;
        /// <summary>
        /// Shared base font with no border. Callers clone it before assigning, so changing one
        /// label's font does not affect the others.
        /// </summary>
        public static readonly ZedGraph.FontSpec GRAPH_BASE_FONT_SPEC = new ZedGraph.FontSpec("Tahoma", 10f, System.Drawing.Color.Black, false, false, false)
        {
            Border =
            {
                IsVisible = false
            }
        };

        /// <summary>
        /// Значение true | false
        /// Включает|выключает сглаживание графиков.
        /// По умолчанию выключено.
        /// </summary>
        public static bool GRAPH_IS_ANTIALIAS = false;

        /// <summary>
        /// Gives a bar a translucent fill and a 1-pixel opaque border in the same colour.
        /// </summary>
        public static void FILL_BAR(ZedGraph.BarItem bar, System.Drawing.Color color)
        {
            bar.Label.FontSpec = GRAPH_BASE_FONT_SPEC.Clone();
            bar.Bar.Fill = MAKE_FILL(color);
            bar.Bar.Border = new ZedGraph.Border(true, color, 1f);
        }

        /// <summary>
        /// Keeps the colour's RGB and replaces its alpha with COLOR_TRANSPARENCY, so opaque (255,
        /// 0, 0) becomes (30, 255, 0, 0).
        /// </summary>
        public static ZedGraph.Fill MAKE_FILL(System.Drawing.Color color)
        {
            return new ZedGraph.Fill(System.Drawing.Color.FromArgb(COLOR_TRANSPARENCY, color.R, color.G, color.B));
        }
    }
}
