/*
 * Keeps shared gradient and alternate-row colour settings in static fields, and draws
 * rounded-rectangle outlines with a GDI+ path.
 */
using System.Drawing;

namespace RalroRo
{
    class colors
    {
        public static Color windowGradientbeginColor = System.Drawing.Color.White;
        public static Color windowGradientendColor = System.Drawing.SystemColors.InactiveCaption;
        public static Color panelGradientbeginColor = System.Drawing.Color.White;
        public static Color panelGradientendColor = System.Drawing.SystemColors.ActiveCaption;
        public static Color DGValternatingRowColor = System.Drawing.SystemColors.InactiveCaption;

        /// <summary>
        /// The outline is built clockwise as four lines and four 90-degree arcs, each arc drawn in
        /// a 2×radius corner square. GraphicsPath joins each segment to the previous one. For X=0,
        /// Y=0, width=100, radius=10, the top line runs from (10,0) to (80,0) and the top-right arc
        /// sits in the box from (80,0) to (100,20).
        /// </summary>
        public static void DrawRoundRect(System.Drawing.Graphics g, System.Drawing.Pen p, float X, float Y, float width, float height, float radius)
        {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);
            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();
            g.DrawPath(p, gp);
            gp.Dispose();
        }
    }
}
