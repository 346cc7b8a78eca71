using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;

namespace TextPlusEx
{
    /// <summary>
    /// Draws the text of its dialog: each line set left, centred, right or justified, or as a
    /// vertical column, in the chosen font and colour, with the line and character pitches, the
    /// aspect ratio and the angle the dialog gives.
    /// </summary>
    public class TextPlusExEffectPlugin : Effect
    {
        public static string StaticName
        {
            get
            {
                return "Text+";
            }
        }

        public TextPlusExEffectPlugin()
            : base(StaticName, null, null, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render((EffectPluginConfigToken)parameters, dstArgs.Surface, srcArgs.Surface, rois[i]);
            }
        }

        void Render(EffectPluginConfigToken token, Surface dst, Surface src, Rectangle rect)
        {
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // カンバスクリア: the rectangle starts transparent; off, the text goes over the source.
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    dst[x, y] = token.canvasclear ? ColorBgra.FromBgra(0, 0, 0, 0) : src[x, y];
                }
            }

            FontStyle fontStyle = FontStyle.Regular;
            if (token.bold) fontStyle |= FontStyle.Bold;
            if (token.italic) fontStyle |= FontStyle.Italic;
            RenderArgs gArgs = new RenderArgs(dst);
            Graphics g = gArgs.Graphics;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            // Every call draws the whole text, clipped to the rectangle it owns.
            using (Region clip = new Region(rect)) g.Clip = clip;
            Point origin = token.position ? new Point(token.positionX, token.positionY) : selection.Location;
            g.TranslateTransform(origin.X, origin.Y);
            // As in the rotate-text effects, a positive angle turns the block counter-clockwise.
            g.RotateTransform(-token.rotate);

            using (Font font = new Font(token.font, (float)token.size, fontStyle))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(token.colorR, token.colorG, token.colorB)))
            using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                float lineHeight = font.GetHeight(g);
                float linePitch = token.lspacecheck ? token.linespace : lineHeight;
                string[] lines = token.tptext.Replace("\r", "").Split('\n');

                // Each character's advance along its line: the manual pitch (not in justify, whose
                // pitch box is off), else its own width, or its height when set upright in a column.
                SizeF[][] sizes = new SizeF[lines.Length][];
                float[][] advances = new float[lines.Length][];
                for (int n = 0; n < lines.Length; n++)
                {
                    sizes[n] = new SizeF[lines[n].Length];
                    advances[n] = new float[lines[n].Length];
                    for (int c = 0; c < lines[n].Length; c++)
                    {
                        sizes[n][c] = g.MeasureString(lines[n][c].ToString(), font, PointF.Empty, format);
                        if (token.mpitchcheck && token.style != 3) advances[n][c] = token.munualpitch;
                        else advances[n][c] = token.style == 5 ? sizes[n][c].Height : sizes[n][c].Width;
                    }
                }
                float longest = advances.Max(a => a.Sum());

                for (int n = 0; n < lines.Length; n++)
                {
                    float[] advance = advances[n];
                    float lineLength = advance.Sum();
                    // 行頭調整: line n starts n × linehead further along its direction.
                    float along = token.lheadcheck ? n * token.linehead : 0;
                    float gap = 0;
                    if (token.style == 1) along += (longest - lineLength) / 2;
                    if (token.style == 2) along += longest - lineLength;
                    // 両端揃え: the line's characters spread so that it spans equalspace pixels.
                    if (token.style == 3 && advance.Length > 1) gap = (token.equalspace - lineLength) / (advance.Length - 1);

                    for (int c = 0; c < advance.Length; c++)
                    {
                        GraphicsState state = g.Save();
                        if (token.style < 4)
                        {
                            g.TranslateTransform(along, n * linePitch);
                        }
                        else
                        {
                            // Columns run top to bottom, the first at the right, the next ones to
                            // its left at the line pitch.
                            float column = (lines.Length - 1 - n) * linePitch;
                            if (token.style == 4)
                            {
                                // 欧文縦書き: each character turned 90° clockwise in its column.
                                g.TranslateTransform(column + lineHeight, along);
                                g.RotateTransform(90);
                            }
                            else
                            {
                                // 和文縦書き: upright, centred in its column.
                                g.TranslateTransform(column + (lineHeight - sizes[n][c].Width) / 2, along);
                            }
                        }
                        // 縦横比: the character is stretched vertically by the aspect ratio.
                        g.ScaleTransform(1, token.aspratio);
                        g.DrawString(lines[n][c].ToString(), font, brush, 0, 0, format);
                        g.Restore(state);
                        along += advance[c] + gap;
                    }
                }
            }
            gArgs.Dispose();
        }
    }
}
