/*
 * Implements a Paint.NET effect with no settings that spreads fully opaque pixels outward by one
 * pixel, within the selection's bounding box. For each region of interest the host passes to
 * OnRender, Render scans the source pixels. Each pixel with alpha 255 copies its colour into
 * neighbouring destination pixels, but never into its own position. Which of the eight neighbours
 * it writes depends on where the pixel sits relative to the bounding box: inside, on an edge or in
 * a corner. Pixels that are not fully opaque, and pixels outside the box, write nothing.
 */
using System.Collections.Generic;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using System.Drawing;

namespace expansionEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "expansion")]
    public class expansionEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "1px拡張";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the embedded resource expansion.png, looked up relative to this type's
                // namespace, and creates a new Bitmap on every access.
                return new Bitmap(typeof(expansionEffectPlugin), "expansion.png");
            }
        }

        public expansionEffectPlugin()
            : base(StaticName, StaticIcon, null, EffectFlags.None)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // No properties are added, so the effect exposes nothing for the user to adjust.
            List<Property> props = new List<Property>();

            return new PropertyCollection(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            // Handles rois[startIndex] through rois[startIndex + length - 1]; when length is 0,
            // the method returns before touching any surface.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                this.Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // 選択範囲
            PdnRegion selectionRegion = EnvironmentParameters.GetSelection(src.Bounds);
            // GetBoundsInt returns the bounding rectangle, so a non-rectangular selection is
            // treated as its whole box. Right and Bottom are exclusive, which is why the edge
            // tests compare against Right - 1 and Bottom - 1.
            Rectangle selectionBounds = selectionRegion.GetBoundsInt();

            ColorBgra col;

            // Neighbour writes overlap and can land outside rect. Where several opaque pixels
            // reach the same destination pixel within this scan, the one visited last in
            // row-by-row order sets its colour.
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    col = src[x, y];
                    // Every branch below also requires a == 255, so semi-transparent and
                    // transparent pixels never spread.
                    int a = col.A;
                    //中央
                    if (x >= selectionBounds.Left + 1 && x < selectionBounds.Right - 1 && y >= selectionBounds.Top + 1 && y < selectionBounds.Bottom - 1 && a == 255)
                    {
                        // An interior pixel is at least one pixel from every edge of the box, so
                        // x±1 and y±1 stay inside it. Example: with bounds (0,0)-(10,10), an
                        // opaque pixel at (5,5) writes every pixel from (4,4) to (6,6) except
                        // (5,5).
                        dst[x, y - 1] = col;
                        dst[x, y + 1] = col;
                        dst[x - 1, y] = col;
                        dst[x - 1, y - 1] = col;
                        dst[x - 1, y + 1] = col;
                        dst[x + 1, y] = col;
                        dst[x + 1, y - 1] = col;
                        dst[x + 1, y + 1] = col;
                    }
                    //左辺
                    if (x == selectionBounds.Left && y >= selectionBounds.Top + 1 && y < selectionBounds.Bottom - 1 && a == 255)
                    {
                        // On the left edge, the column x - 1 lies outside the box, so only the
                        // five neighbours at x and x + 1 are written.
                        dst[x, y - 1] = col;
                        dst[x, y + 1] = col;
                        dst[x + 1, y] = col;
                        dst[x + 1, y - 1] = col;
                        dst[x + 1, y + 1] = col;
                    }
                    //右辺内側
                    if (x == selectionBounds.Right - 1 && y >= selectionBounds.Top + 1 && y < selectionBounds.Bottom - 1 && a == 255)
                    {
                        //↓↑
                        //←
                        //↖↙
                        dst[x, y - 1] = col;
                        dst[x, y + 1] = col;
                        dst[x - 1, y] = col;
                        dst[x - 1, y - 1] = col;
                        dst[x - 1, y + 1] = col;
                    }
                    //上辺
                    if (x >= selectionBounds.Left + 1 && x < selectionBounds.Right - 1 && y == selectionBounds.Top && a == 255)
                    {
                        // On the top edge, the row y - 1 lies outside the box, so the five
                        // neighbours in rows y and y + 1 are written.
                        dst[x, y + 1] = col;
                        dst[x - 1, y] = col;
                        dst[x - 1, y + 1] = col;
                        dst[x + 1, y] = col;
                        dst[x + 1, y + 1] = col;
                    }
                    //下辺
                    if (x >= selectionBounds.Left + 1 && x < selectionBounds.Right - 1 && y == selectionBounds.Bottom - 1 && a == 255)
                    {
                        dst[x, y - 1] = col;
                        dst[x - 1, y] = col;
                        dst[x - 1, y - 1] = col;
                        dst[x + 1, y] = col;
                        dst[x + 1, y - 1] = col;
                    }
                    //左上
                    if (x == selectionBounds.Left && y == selectionBounds.Top && a == 255)
                    {
                        //↘↓
                        //  →
                        dst[x, y + 1] = col;
                        // A corner pixel writes only the three neighbours that point into the box;
                        // the other corners mirror this pattern.
                        dst[x + 1, y] = col;
                        dst[x + 1, y + 1] = col;
                    }
                    //右上
                    if (x == selectionBounds.Right - 1 && y == selectionBounds.Top && a == 255)
                    {
                        dst[x, y + 1] = col;
                        dst[x - 1, y] = col;
                        dst[x - 1, y + 1] = col;
                    }
                    //左下
                    if (x == selectionBounds.Left && y == selectionBounds.Bottom - 1 && a == 255)
                    {
                        //↑↗
                        //→
                        dst[x, y - 1] = col;
                        dst[x + 1, y] = col;
                        dst[x + 1, y - 1] = col;
                    }
                    //右下
                    if (x == selectionBounds.Right - 1 && y == selectionBounds.Bottom - 1 && a == 255)
                    {
                        //↖↑
                        //←
                        dst[x, y - 1] = col;
                        dst[x - 1, y] = col;
                        dst[x - 1, y - 1] = col;
                    }
                }
            }
        }
    }
}
