/*
 * Draws up to four lines of text in the primary colour, rotated about a chosen point of the
 * selection, as a configurable Paint.NET effect. OnCreatePropertyCollection declares fifteen
 * settings: four strings each paired with a sideways shift, then font family, size, line gap,
 * bold, italic, centre and angle. OnCreateConfigUI labels these settings and lays the source image
 * under the centre picker. OnSetRenderInfo copies the chosen values into fields, which every
 * rectangle's Render call then reads. Render copies source pixels into its rectangle and then
 * draws the text clipped to it, so the rectangles together form one picture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace RotateTextjaEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "tallaria";
            }
        }

        public string Copyright
        {
            get
            {
                // Takes the first AssemblyCopyrightAttribute on this assembly; the [0] index
                // throws if the assembly carries none.
                return ((AssemblyCopyrightAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("https://plugins.example/");
            }
        }
    }

    /// <summary>
    /// Ties the support info above to the effect and gives it the display name used by the host.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "RotateTextja")]
    public class RotateTextjaEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                // Passed to the base constructor as the effect's menu name.
                return "回転テキスト";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded resource of this name, scoped by the type's namespace, and
                // builds a new Bitmap on each read.
                return new Bitmap(typeof(RotateTextjaEffectPlugin), "Rotate Text.png");
            }
        }

        /// <summary>
        /// Keys for the fifteen settings; the same names are reused for the fields that hold their
        /// values during rendering.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8,
            Amount9,
            Amount10,
            Amount11,
            Amount12,
            Amount13,
            Amount14,
            Amount15,
        }

        /// <summary>
        /// Configurable makes the host open the settings dialog; the third argument is the submenu
        /// the effect appears under.
        /// </summary>
        public RotateTextjaEffectPlugin()
            : base(StaticName, StaticIcon, "テキストフォーメーション", EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

             // Each text line is an empty string by default and holds at most 255 characters.
             props.Add(new StringProperty(PropertyNames.Amount1, "", 255));
             // Sideways shift for the line above, from -500 to 500, applied as the x offset in
             // DrawString.
             props.Add(new Int32Property(PropertyNames.Amount2, 0, -500, 500));
             props.Add(new StringProperty(PropertyNames.Amount3, "", 255));
             props.Add(new Int32Property(PropertyNames.Amount4, 0, -500, 500));
             props.Add(new StringProperty(PropertyNames.Amount5, "", 255));
             props.Add(new Int32Property(PropertyNames.Amount6, 0, -500, 500));
             props.Add(new StringProperty(PropertyNames.Amount7, "", 255));
             props.Add(new Int32Property(PropertyNames.Amount8, 0, -500, 500));


            // The choice list is the set of fonts installed when the collection is created, and
            // index 0, the first family, is the default.
            InstalledFontCollection ifc = new InstalledFontCollection();
            FontFamily[] ff = ifc.Families;
            ifc.Dispose();
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount9, ff, 0, false));
            // Font size runs from 8 to 288 with a default of 20, matching the field's starting
            // value.
            props.Add(new Int32Property(PropertyNames.Amount10, 20, 8, 288));
             // Extra gap added to the font size to space the lines apart.
             props.Add(new Int32Property(PropertyNames.Amount11, 0, 0, 288));
             props.Add(new BooleanProperty(PropertyNames.Amount12, false));
             props.Add(new BooleanProperty(PropertyNames.Amount13, false));
            // Centre point from -1 to 1 on each axis; the default (0, 0) maps to the middle of the
            // selection in Render.
            props.Add(new DoubleVectorProperty(
                  PropertyNames.Amount14, 
                  Pair.Create(0.0, 0.0), 
                  Pair.Create(-1.0, -1.0), 
                   Pair.Create(1.0, 1.0))); 
          // Rotation in degrees from -180 to 180, defaulting to 45.
          props.Add(new DoubleProperty(PropertyNames.Amount15, 45, -180, 180));
            return new PropertyCollection(props);
        }

        /// <summary>
        /// Starts from the default controls and then sets labels, step sizes, the font-name labels,
        /// the image underlay and the angle dial.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "1行目");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "テキスト移動");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "2行目");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "テキスト移動");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "3行目");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "テキスト移動");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "4行目");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "テキスト移動");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "フォント");
            PropertyControlInfo fontControl = configUI.FindControlForPropertyName(PropertyNames.Amount9);
            InstalledFontCollection ifc = new InstalledFontCollection();
            FontFamily[] ff = ifc.Families;
            ifc.Dispose();
            // Gives each font choice its family name as a readable label in the drop-down.
            foreach (FontFamily f in ff)
            {
                fontControl.SetValueDisplayName(f, f.Name);
            }
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "フォントサイズ");
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "行間");
            // The empty display name together with the description puts the label beside the
            // checkbox instead of above it.
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.Description, "太字");
            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.Description, "斜体");
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, "中心位置");
            // Sets the slider and up-down step sizes for the X axis and then the Y axis of the
            // centre picker.
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

                // The source picture is shown under the centre picker, so the point can be chosen
                // on the image itself.
                Surface s = EnvironmentParameters.SourceSurface;
                Bitmap bitmap = s.CreateAliasedBitmap();
                ImageResource image = ImageResource.FromImage(bitmap);
                configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.StaticImageUnderlay, image);

                configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.DisplayName, "回転角");
                // Shows the angle as a dial instead of a plain number box.
                configUI.SetPropertyControlType(PropertyNames.Amount15, PropertyControlType.AngleChooser);

                return configUI;
        }

        /// <summary>
        /// Render-time copies of the integer and boolean settings, filled in by OnSetRenderInfo.
        /// </summary>
        int Amount2;
        int Amount4;
        int Amount6;
        int Amount8;
        int Amount10 = 20;
        int Amount11;
        bool Amount12;
        bool Amount13;

        /// <summary>
        /// Runs with the current settings before rendering and copies each one into its field, so
        /// Render reads plain fields instead of the token.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
             Amount1 = newToken.GetProperty<StringProperty>(PropertyNames.Amount1).Value;
             Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
             Amount3 = newToken.GetProperty<StringProperty>(PropertyNames.Amount3).Value;
             Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
             Amount5 = newToken.GetProperty<StringProperty>(PropertyNames.Amount5).Value;
             Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
             Amount7 = newToken.GetProperty<StringProperty>(PropertyNames.Amount7).Value;
             Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
            FontFamily f = (FontFamily)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount9).Value;
            // A new family is built from the chosen name, so the font used for drawing is a
            // separate object from the one held by the token. The previous family is no longer used.
            Amount9.Dispose();
            Amount9 = new FontFamily(f.Name);
            Amount10 = newToken.GetProperty<Int32Property>(PropertyNames.Amount10).Value;
            Amount11 = newToken.GetProperty<Int32Property>(PropertyNames.Amount11).Value;
            Amount12 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount12).Value;
            Amount13 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount13).Value;
            Amount14 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount14).Value;
            Amount15 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount15).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

          /// <summary>
          /// Until OnSetRenderInfo runs, the lines are empty and DrawString draws nothing for them.
          /// </summary>
          string Amount1 = "";
          string Amount3 = "";
          string Amount5 = "";
          string Amount7 = "";
          /// <summary>
          /// Starting family, replaced by the user's choice in OnSetRenderInfo.
          /// </summary>
          FontFamily Amount9 = new FontFamily("Arial");    
         Pair<double, double> Amount14 = Pair.Create(0.0, 0.0);
          double Amount15 = 45.0;
          // Rectangles render on several threads at once; this guards the font check in Render.
          readonly object fontLock = new object();


        /// <summary>
        /// Sets the dialog title before the base class finishes the window setup.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
             props[ControlInfoPropertyNames.WindowTitle].Value = "回転テキスト v1.1";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            // Handles only the slice rois[startIndex] to rois[startIndex + length - 1] that this
            // call was given.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }


        void Render(Surface dst, Surface src, Rectangle rect)
        {         
            // Bounding box of the active selection within the image; the text centre is placed
            // relative to it.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

             ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;
            // The brush keeps the primary colour's alpha, so a semi-transparent colour draws
            // semi-transparent text.
            SolidBrush brush = new SolidBrush(Color.FromArgb(primaryColor.A, primaryColor.R, primaryColor.G, primaryColor.B));
            int SWidth = selection.Right - selection.Left;
            int SHeight = selection.Bottom - selection.Top;
            // Map the centre from -1..1 to 0..1 of the selection size, e.g. First = 0 with an 800
            // pixel wide selection gives 0.5 and Xmove 400 past the selection's left edge.
            double mvX = ((Amount14.First + 1) / 2.0);
            double mvY = ((Amount14.Second + 1) / 2.0);
            int Xmove = selection.Left + (int)Math.Round(mvX * SWidth);
            // Y works the same way as X, e.g. Second = -1 gives mvY 0, so Ymove lands on the
            // selection's top edge.
            int Ymove = selection.Top + (int)Math.Round(mvY * SHeight);
            {
                // Wraps the destination surface, so Graphics calls draw straight onto the output
                // pixels.
                RenderArgs gArgs = new RenderArgs(dst);
                Graphics g = gArgs.Graphics;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                // Limits drawing to this rectangle, so each call paints only its own part of the
                // text.
                using (Region clip = new Region(rect)) g.Clip = clip;
                // Moves the origin to the centre point, so the later rotation and the line offsets
                // are measured from there.
                g.TranslateTransform(Xmove, Ymove);
                string s1 = "Font-";

                string s2 = " は使えません。 \nこのフォントは FontStyle-Regularをサポートしていません。\nFont-Arial　に変更します。";

                // Font(family, size) asks for the Regular style and throws when the family lacks
                // it, so such a family is swapped for Arial before any Font is built. One rectangle
                // at a time checks, so only the first warns and the others find Arial.
                lock (fontLock)
                {
                    if (!Amount9.IsStyleAvailable(FontStyle.Regular))
                    {
                        MessageBox.Show(s1 + Amount9.Name + s2,
                              "Font Error");
                        Amount9 = new FontFamily("Arial");
                    }
                }

                int y, x;
                // Copies the source into this rectangle before drawing, so the text lands over the
                // original image; doing the copy after drawing would overwrite the text.
                for (y = rect.Top; y < rect.Bottom; y++)
                {
                    for (x = rect.Left; x < rect.Right; x++)
                    {
                        dst[x, y] = src[x, y];
                    }
                }

                // GDI+ turns positive angles clockwise on a y-down surface, so negating makes a
                // positive angle turn counterclockwise, e.g. 45 tilts the text up toward the
                // right.
                g.RotateTransform((float)(-Amount15));
                // Starts with the Regular style, which is kept when both boxes are off; each style
                // case disposes the previous font before building its replacement.
                Font font = new Font(Amount9, Amount10);
                if (!Amount12 && Amount13)
                {
                    font.Dispose();
                    font = new Font(Amount9, Amount10, FontStyle.Italic);
                }
                if (Amount12 && !Amount13)
                {
                    font.Dispose();
                    font = new Font(Amount9, Amount10, FontStyle.Bold);
                }
                if (Amount12 && Amount13)
                {
                    font.Dispose();
                    font = new Font(Amount9, Amount10, FontStyle.Bold | FontStyle.Italic);
                }
                // Vertical step between lines, e.g. size 20 with gap 5 puts the four lines at y =
                // 0, 25, 50 and 75 before rotation.
                int linePitch = Amount10 + Amount11;
                // Each line starts at the centre point, moved sideways by its own shift, and the
                // whole block is turned about that point.
                g.DrawString(Amount1, font, brush, Amount2, 0);
                g.DrawString(Amount3, font, brush, Amount4, linePitch);
                g.DrawString(Amount5, font, brush, Amount6, (linePitch * 2));
                g.DrawString(Amount7, font, brush, Amount8, (linePitch * 3));
                // Font, brush and RenderArgs are created fresh on every Render call, so each is
                // released here at the end of the same call.
                font.Dispose();
                brush.Dispose();
                gArgs.Dispose();


            }
        }

    }

}
