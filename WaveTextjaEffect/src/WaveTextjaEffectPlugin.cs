/*
 * Builds a configurable Paint.NET effect that copies the source image and then draws a text
 * string, repeated a chosen number of times, one character at a time along a sine wave centred on
 * a point the user picks. OnCreatePropertyCollection defines seventeen settings and
 * OnCreateConfigUI labels them. OnSetRenderInfo copies each token value into a private field of
 * the same name, and Render reads only those fields. OnRender passes each rectangle of interest to
 * Render, which copies source pixels and then redraws the whole text clipped to that rectangle.
 * For each character, the horizontal position grows by a fixed pitch, while the wave amplitude and
 * font size follow one of four profiles chosen by Amount16 and Amount17.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace WaveTextjaEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Sample Author";
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // The version comes from the assembly name, so it changes only when the assembly
                // version does.
                return base.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://plugins.example/");
            }
        }
    }

    /// <summary>
    /// Links this effect to the PluginSupportInfo class above, so the host can read those details.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "WaveTextja")]
    public class WaveTextjaEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "ウェーブテキスト";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded bitmap resource that is looked up relative to this type's
                // namespace, so renaming the namespace or the resource breaks the icon.
                return new Bitmap(typeof(WaveTextjaEffectPlugin), "Wave Text.png");
            }
        }

        /// <summary>
        /// EffectFlags.Configurable makes the host open the dialog built by OnCreateConfigUI before
        /// rendering.
        /// </summary>
        public WaveTextjaEffectPlugin()
            : base(StaticName, StaticIcon, "テキストフォーメーション", EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// These keys tie each setting together across the property collection, the dialog and the
        /// token read in OnSetRenderInfo, so the three must stay in step.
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
            Amount16,
            Amount17
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Amount1 is the text to draw, capped at 512 characters.
            props.Add(new StringProperty(PropertyNames.Amount1, "", 512));
            FontFamily[] ff;
            // The choice values are the installed FontFamily objects themselves, and index 0 makes
            // the first family in the collection the default.
            using (System.Drawing.Text.InstalledFontCollection ifc = new System.Drawing.Text.InstalledFontCollection()) ff = ifc.Families;
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount2, ff, 0, false));

            // Amount3 is the largest point size; Render never draws above it or below 1.
            props.Add(new Int32Property(PropertyNames.Amount3, 12, 2, 288));
            props.Add(new BooleanProperty(PropertyNames.Amount4, false));
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));
            // Amount6 set to 0 turns size shrinking off completely in Render; any other value sets
            // how fast the size drops.
            props.Add(new Int32Property(PropertyNames.Amount6, 0, 0, 288));
            props.Add(new BooleanProperty(PropertyNames.Amount7, false));

            // Each axis runs from -1 to 1, and Render maps it onto the image, so (0, 0) is the
            // image centre.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount8, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new BooleanProperty(PropertyNames.Amount9, false));
            // Amount10 repeats the text 1 to 100 times, so Render may handle up to 512 × 100
            // characters.
            props.Add(new Int32Property(PropertyNames.Amount10, 1, 1, 100));
            // Amount11 and Amount12 are halved in Render to give the wave's horizontal half-period
            // and its amplitude in pixels.
            props.Add(new Int32Property(PropertyNames.Amount11, 200, 0, 1000));
            props.Add(new Int32Property(PropertyNames.Amount12, 200, 0, 1000));
            // Amount13 is the pixel step between characters; a negative value makes the text run
            // leftwards from the centre.
            props.Add(new Int32Property(PropertyNames.Amount13, 10, -100, 100));
            // Render adds Amount14 directly to the phase given to Math.Sin.
            props.Add(new DoubleProperty(PropertyNames.Amount14, 0.0, -90, 90));
            props.Add(new BooleanProperty(PropertyNames.Amount15, false));
            props.Add(new BooleanProperty(PropertyNames.Amount16, false));
            props.Add(new BooleanProperty(PropertyNames.Amount17, false));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "テキスト");
            configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.MultiLineText);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.ShowHeaderLine, true);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "フォント");
            // The choice values are FontFamily objects, so each one is given its Name as the label
            // the dialog shows.
            PropertyControlInfo FontFamilyControl = configUI.FindControlForPropertyName(PropertyNames.Amount2);
            System.Drawing.FontFamily[] ff;
            // A second InstalledFontCollection is read here; the labels are keyed by these
            // objects, while the choice values came from the collection read in
            // OnCreatePropertyCollection.
            using (System.Drawing.Text.InstalledFontCollection ifc = new System.Drawing.Text.InstalledFontCollection()) ff = ifc.Families;
            foreach (FontFamily family in ff)
            {
                FontFamilyControl.SetValueDisplayName(family, family.Name);
            }

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "フォントサイズ");

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "太字");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "斜体");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "フォントサイズの縮小率");

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "縮小率反転");

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "中心位置");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementX, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            // The source image is shown under the Amount8 position control, so the picked point
            // lines up with the picture.
            Surface sourceSurface = this.EnvironmentParameters.SourceSurface;
            Bitmap underlayBitmap = sourceSurface.CreateAliasedBitmap();
            ImageResource ir = ImageResource.FromImage(underlayBitmap);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.StaticImageUnderlay, ir);

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.Description, "x/y交換");

            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "テキストの繰り返し回数");

            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "x ピッチ");

            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "y ピッチ");

            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, "文字ピッチ");

            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, "テキストの開始角");
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.Description, "サウンドウェーブ");

            configUI.SetPropertyControlValue(PropertyNames.Amount16, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount16, ControlInfoPropertyNames.Description, "対称");

            configUI.SetPropertyControlValue(PropertyNames.Amount17, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount17, ControlInfoPropertyNames.Description, "反転");

            return configUI;
        }

        /// <summary>
        /// Copies every setting from the token into the fields Render reads, then lets the base
        /// class finish; the fields hold whatever the last token set.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<StringProperty>(PropertyNames.Amount1).Value;
            FontFamily ff = (FontFamily)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount2).Value;
            // A fresh FontFamily is built from the chosen name, and that instance is the one the
            // render code uses. The previous instance is no longer used.
            Amount2.Dispose();
            Amount2 = new FontFamily(ff.Name);
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount8).Value;
            Amount9 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount9).Value;
            Amount10 = newToken.GetProperty<Int32Property>(PropertyNames.Amount10).Value;
            Amount11 = newToken.GetProperty<Int32Property>(PropertyNames.Amount11).Value;
            Amount12 = newToken.GetProperty<Int32Property>(PropertyNames.Amount12).Value;
            Amount13 = newToken.GetProperty<Int32Property>(PropertyNames.Amount13).Value;
            Amount14 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount14).Value;
            Amount15 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount15).Value;
            Amount16 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount16).Value;
            Amount17 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount17).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Sets the title of the dialog window before the base class applies its own window
            // settings.
            props[ControlInfoPropertyNames.WindowTitle].Value = "ウェーブテキスト　v1.2";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// These defaults match the defaults in OnCreatePropertyCollection.
        /// </summary>
        private string Amount1 = "";
        private FontFamily Amount2 = new FontFamily("Arial");
        private int Amount3 = 12;
        private bool Amount4 = false;
        private bool Amount5 = false;
        private int Amount6 = 0;
        private bool Amount7 = false;
        private Pair<double, double> Amount8 = Pair.Create(0.0, 0.0);
        private bool Amount9 = false;
        private int Amount10 = 1;
        private int Amount11 = 200;
        private int Amount12 = 200;
        private int Amount13 = 10;
        private double Amount14 = 0.0;
        private bool Amount15 = false;
        private bool Amount16 = false;
        private bool Amount17 = false;
        // Render runs on several threads at once; this guards the font check in Render.
        private readonly object fontLock = new object();

        /// <summary>
        /// Renders the slice of rois from startIndex to startIndex + length - 1, one rectangle per
        /// Render call.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra primaryColorBgra = EnvironmentParameters.PrimaryColor;
            // The text is drawn in the primary colour, including its alpha.
            SolidBrush brush = new SolidBrush(Color.FromArgb(primaryColorBgra.A, primaryColorBgra.R, primaryColorBgra.G, primaryColorBgra.B));

            int dstRight = dst.Bounds.Right;
            int dstBottom = dst.Bounds.Bottom;
            double fractionX = (Amount8.First + 1) / 2;
            double fractionY = (Amount8.Second + 1) / 2;
            // Maps -1..1 to 0..1 of the bounds; for example, Amount8.First = 0 on an
            // 800-pixel-wide image gives fraction 0.5 and x = 400.
            int documentReferencePointX = (int)Math.Round(fractionX * dstRight);
            int documentReferencePointY = (int)Math.Round(fractionY * dstBottom);

            // The Graphics object draws straight onto dst, and the clip keeps every call inside
            // its own rect even though it draws all the characters.
            RenderArgs gbArgs = new RenderArgs(dst);
            Graphics gb = gbArgs.Graphics;
            gb.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            using (Region clip = new Region(rect)) gb.Clip = clip;
            // After this translation, all drawing coordinates are relative to the chosen centre
            // point.
            gb.TranslateTransform(documentReferencePointX, documentReferencePointY);

            int CharacterCount = Amount1.Length;
            // One slot per character of the repeated text, so c below never exceeds the array
            // length.
            string[] characters = new string[Amount10 * CharacterCount];

            int fsize = 0;
            int r = 0;
            // Integer halving: Amount11 = 201 gives a radius of 100. The radius is at least 1, so
            // Amount11 = 0 or 1 acts like 2.
            int xPitchRadius = Math.Max(Amount11 / 2, 1);
            // Amplitude in pixels. Unlike xPitchRadius it may be 0, which flattens the wave into a
            // straight line.
            int yPitchRadius = Amount12 / 2;
            double p = 0;
            int c = 0;
            string text_line = "";
            int shrinkRate = Amount6;
            string attention1 = "Font-";
            string attention2 = " は使えません。 \nこのフォントは FontStyle-Regularをサポートしていません。\nFont-Arial　に変更します。";

            // When the family has no Regular style, the field is replaced with Arial, so later
            // Render calls use Arial as well. One call at a time checks, so only the first warns.
            lock (fontLock)
            {
                if (Amount2.IsStyleAvailable(FontStyle.Regular) == false)
                {
                    System.Windows.Forms.MessageBox.Show(attention1 + Amount2.Name + attention2, "Font Error");
                    Amount2 = new FontFamily("Arial");
                }
            }

            // The source is copied into the tile first so the text is drawn over the original
            // pixels; with empty text, this copy is the whole output.
            for (int y = rect.Top; y < rect.Bottom; y++) { for (int x = rect.Left; x < rect.Right; x++) { dst[x, y] = src[x, y]; } }

            if (Amount1 != "")
            {
                // Each entry of characters is a single UTF-16 char taken from the repeated string.
                for (int cr = 0; cr < Amount10; ++cr) { text_line = text_line + Amount1; }
                c = CharacterCount * Amount10;
                for (int i = 0; i < c; ++i) { characters[i] = text_line.Substring(i, 1); }

                for (int i = 0; i < c; i++)
                {
                    // p accumulates the pitch, so character i sits at (i + 1) × Amount13; with a
                    // pitch of 10, the third character is at 30.
                    p = p + Amount13;
                    // One half wave spans xPitchRadius pixels; with Amount11 = 200 and Amount13 =
                    // 10, the phase grows by π/10 per character, giving 20 characters per full
                    // wave.
                    double phase = Math.PI * p / xPitchRadius;

                    // Symmetric mode: with Amount15 on, the amplitude rises from 0 to yPitchRadius
                    // at the middle character and falls back. For c = 20 and yPitchRadius = 100,
                    // character 5 gives 100 × 2 × 5 / 20 = 50.
                    if ((Amount16 == true) && (Amount17 == false))
                    {
                        if (i < c / 2)
                        {
                            r = yPitchRadius * 2 * i / c;
                            if (Amount15 == false) r = yPitchRadius;
                            // shrinkRate is held below Amount3 so the divisor Amount3 - shrinkRate is at
                            // least 1 and never zero. Amount6 may reach 288 while Amount3 may be as low
                            // as 2.
                            if (shrinkRate >= Amount3) shrinkRate = Amount3 - 1;
                            // The size shrinks by one point for every (Amount3 - shrinkRate)
                            // characters of distance, using integer division. For example, Amount3 =
                            // 12, shrinkRate = 10 and a distance of 6 give 12 - 6/2 = 9.
                            if (Amount7 == false) fsize = Amount3 - (c / 2 - i) / (Amount3 - shrinkRate);
                            if (Amount7 == true) fsize = Amount3 - i / (Amount3 - shrinkRate);
                            if (Amount6 == 0) { fsize = Amount3; }
                            if (fsize <= 0) fsize = 1;
                            if (fsize > Amount3) { fsize = Amount3; }
                        }

                        // For the second half, c - i mirrors the first half, so character 15 of 20
                        // also gets 50.
                        if (i >= c / 2)
                        {
                            r = yPitchRadius * 2 * (c - i) / c;
                            if (Amount15 == false) r = yPitchRadius;
                            if (shrinkRate >= Amount3) shrinkRate = Amount3 - 1;
                            if (Amount7 == false) fsize = Amount3 - (i - c / 2) / (Amount3 - shrinkRate);
                            if (Amount7 == true) fsize = Amount3 - (c - i) / (Amount3 - shrinkRate);
                            if (Amount6 == 0) { fsize = Amount3; }
                            if (fsize <= 0) fsize = 1;
                            if (fsize > Amount3) { fsize = Amount3; }
                        }

                        if (r < 0) r = 0;
                    }


                    // Symmetric and inverted: the amplitude is largest at both ends and reaches 0
                    // at the middle character, while the size uses the same profile as above.
                    if ((Amount16 == true) && (Amount17 == true))
                    {
                        if (i < c / 2)
                        {
                            r = yPitchRadius * 2 * (c / 2 - i) / c;
                            if (Amount15 == false) r = yPitchRadius;
                            if (shrinkRate >= Amount3) shrinkRate = Amount3 - 1;
                            if (Amount7 == false) fsize = Amount3 - (c / 2 - i) / (Amount3 - shrinkRate);
                            if (Amount7 == true) fsize = Amount3 - i / (Amount3 - shrinkRate);
                            if (Amount6 == 0) { fsize = Amount3; }
                            if (fsize <= 0) fsize = 1;
                            if (fsize > Amount3) { fsize = Amount3; }
                        }

                        if (i >= c / 2)
                        {
                            r = yPitchRadius * 2 * (i - c / 2) / c;
                            if (Amount15 == false) r = yPitchRadius;
                            if (shrinkRate >= Amount3) shrinkRate = Amount3 - 1;
                            if (Amount7 == false) fsize = Amount3 - (i - c / 2) / (Amount3 - shrinkRate);
                            if (Amount7 == true) fsize = Amount3 - (c - i) / (Amount3 - shrinkRate);
                            if (Amount6 == 0) { fsize = Amount3; }
                            if (fsize <= 0) fsize = 1;
                            if (fsize > Amount3) { fsize = Amount3; }
                        }
                    }

                    // Linear mode: with Amount15 on, the amplitude grows from 0 at the first
                    // character toward yPitchRadius. For example, c = 20, yPitchRadius = 100 and i
                    // = 10 give 50.
                    if ((Amount16 == false) && (Amount17 == false))
                    {
                        r = yPitchRadius * i / c;
                        if (Amount15 == false) r = yPitchRadius;
                        if (r < 0) r = 0;
                        if (shrinkRate >= Amount3) shrinkRate = Amount3 - 1;
                        // The size drops by one point every (Amount3 - shrinkRate) characters from
                        // the start; for Amount3 = 12 and shrinkRate = 9, character 7 gets 12 -
                        // 7/3 = 10.
                        if (Amount7 == false) fsize = Amount3 - i / (Amount3 - shrinkRate);
                        if (Amount7 == true) fsize = Amount3 - (c - i) / (Amount3 - shrinkRate);
                        if (Amount6 == 0) { fsize = Amount3; }
                        if (fsize <= 0) fsize = 1;
                        if (fsize > Amount3) { fsize = Amount3; }
                    }

                    // Inverted linear mode: the amplitude shrinks from yPitchRadius at the first
                    // character toward 0. For example, c = 20 and i = 15 give 100 × 5 / 20 = 25.
                    if ((Amount16 == false) && (Amount17 == true))
                    {
                        r = yPitchRadius * (c - i) / c;
                        if (Amount15 == false) r = yPitchRadius;
                        if (r < 0) r = 0;
                        if (shrinkRate >= Amount3) shrinkRate = Amount3 - 1;
                        if (Amount7 == false) fsize = Amount3 - (c - i) / (Amount3 - shrinkRate);
                        if (Amount7 == true) fsize = Amount3 - i / (Amount3 - shrinkRate);
                        if (Amount6 == 0) { fsize = Amount3; }
                        if (fsize <= 0) fsize = 1;
                        if (fsize > Amount3) { fsize = Amount3; }
                    }

                    // y is the sine offset in pixels; the cast truncates toward zero.
                    int x = (int)p;
                    int y = (int)(r * Math.Sin(phase + Amount14));

                    // A Regular font is built first and replaced only when bold or italic is set,
                    // so the family must support Regular, which the earlier lock block ensures.
                    Font amountFont = new Font(Amount2, fsize);

                    if ((Amount4 == false) && (Amount5 == true)) { amountFont.Dispose(); amountFont = new Font(Amount2, fsize, FontStyle.Italic); }
                    if ((Amount4 == true) && (Amount5 == false)) { amountFont.Dispose(); amountFont = new Font(Amount2, fsize, FontStyle.Bold); }
                    if ((Amount4 == true) && (Amount5 == true)) { amountFont.Dispose(); amountFont = new Font(Amount2, fsize, FontStyle.Bold | FontStyle.Italic); }

                    // Centring uses this measured size, so each character is placed by its middle
                    // rather than its top-left corner.
                    Size measuredSize = System.Windows.Forms.TextRenderer.MeasureText(characters[i], amountFont);

                    // When Amount9 is set, the axes swap: the text advances downward from the
                    // centre and the wave swings horizontally.
                    if (Amount9)
                    {
                        gb.DrawString(characters[i], amountFont, brush, -measuredSize.Width / 2 - y, x - measuredSize.Height / 2);
                    }
                    else
                    {
                        // y is negated because screen y grows downward, so a positive sine value
                        // moves the character up.
                        gb.DrawString(characters[i], amountFont, brush, x - measuredSize.Width / 2, -measuredSize.Height / 2 - y);
                    }
                    amountFont.Dispose();
                }
            }
            // The brush and the drawing context are created for each Render call, so they are
            // released here, once all the characters are drawn.
            brush.Dispose();
            gbArgs.Dispose();
        }

    }
}
