using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;

namespace pelnovel
{
    /// <summary>
    /// Temporary graphics in the model view.
    /// </summary>
    public static class UI
    {
        /// <summary>What is written beside a drawn polygon.</summary>
        public enum DrawPolygonTextType
        {
            /// <summary>No text.</summary>
            None,
            /// <summary>The index of each point at the point.</summary>
            Index,
            /// <summary>The given text at the first point.</summary>
            Text
        }

        /// <summary>
        /// Draws the closed polygon through the points in the color; texts are placed at their
        /// points moved by the offset.
        /// </summary>
        public static void DrawPolygon(List<Point> points, Color color, DrawPolygonTextType textType, string text, double offsetX, double offsetY, double offsetZ)
        {
            GraphicsDrawer drawer = new GraphicsDrawer();
            Point offset = new Point(offsetX, offsetY, offsetZ);
            for (int i = 0; i < points.Count; i++)
            {
                if (points.Count > 1)
                    drawer.DrawLineSegment(points[i], points[(i + 1) % points.Count], color);
                if (textType == DrawPolygonTextType.Index)
                    drawer.DrawText(points[i] + offset, i.ToString(), color);
            }
            if (textType == DrawPolygonTextType.Text && points.Count > 0)
                drawer.DrawText(points[0] + offset, text, color);
        }
    }
}
