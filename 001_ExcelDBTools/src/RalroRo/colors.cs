/*
 * Holds shared colors for window and panel gradients and for alternating grid rows, and draws
 * rounded-rectangle outlines with GDI+.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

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
        /// Builds one closed path of four edges and four quarter-circle corners, each corner
        /// inscribed in a 2*radius square at a box corner, with sweeps starting at 270, 0, 90 and
        /// 180 degrees. For X=0, Y=0, width=100, height=50 and radius=5, the top-right arc sits in
        /// the 10 by 10 square at (90,0).
        /// </summary>
        public static void DrawRoundRect(Graphics g, Pen p,
    float X, float Y, float width, float height, float radius)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y); // Line
            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90); // Corner
            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2)); //Line
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2),
                        radius * 2, radius * 2, 0, 90); // Corner
            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();
            g.DrawPath(p, gp);
            // The path is created on each call, so it is disposed here after drawing.
            gp.Dispose();
        }

    }
}
