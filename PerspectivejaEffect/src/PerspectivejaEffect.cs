/*
 * Implements a Paint.NET distortion effect that remaps each pixel of a layer through a perspective
 * or trapezoid warp, sampling the source either by nearest neighbour or bilinearly. The host
 * builds the properties and dialog from OnCreatePropertyCollection and OnCreateConfigUI.
 * OnSetRenderInfo then copies the chosen values into the Amount fields before OnRender hands each
 * region of interest to Render. Render derives constants from the whole surface size, then finds a
 * source position (R, Q) for each destination pixel by inverse mapping and writes a sampled colour
 * or a transparent fill. PluginSupportInfo supplies plugin metadata, mostly read from assembly
 * attributes.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace PerspectivejaEffect
{
    /// <summary>
    /// Metadata provider for the host, tied to the effect by the PluginSupportInfo attribute on
    /// PerspectivejaEffectPlugin.
    /// </summary>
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
                // Takes the first AssemblyCopyrightAttribute on this assembly; indexing [0] throws
                // if the assembly declares none.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                // Same lookup for AssemblyProductAttribute, so the name comes from assembly
                // metadata rather than a literal.
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // The version is whatever the assembly is built with, not a value kept here.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://effects.example/");
            }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Perspectiveja")]
    public class PerspectivejaEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Name handed to the base constructor, so it is what the effect is listed under.
        /// </summary>
        public static string StaticName
        {
            get
            {
                return "遠近変形";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Creates a new Bitmap on every read; Bitmap(Type, string) resolves the embedded
                // resource name within the namespace of the given type.
                return new Bitmap(typeof(PerspectivejaEffectPlugin), "perspective.png");
            }
        }
        
        /// <summary>
        /// Places the effect in the Distort submenu; EffectFlags.Configurable makes the host show
        /// the dialog before rendering.
        /// </summary>
        public PerspectivejaEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Keys linking each property to its dialog control and to the field of the same name
        /// filled in OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6
        }
        #region UICode
        /// <summary>
        /// Position matters: OnSetRenderInfo turns these into 0 to 3, and Render picks its mapping
        /// branch by that number, so reordering changes which warp each label runs.
        /// </summary>
        public enum Amount4Options
        {
            Amount4Option1,
            Amount4Option2,
            Amount4Option3,
            Amount4Option4
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Ratios default to 1, which leaves the image undistorted; the 0.01 lower bound keeps
            // the divisions by Amount1, Amount2 and Amount3 in Render away from zero.
            props.Add(new DoubleProperty(PropertyNames.Amount1, 1, 0.01, 16));
            props.Add(new DoubleProperty(PropertyNames.Amount2, 1, 0.01, 16));
            props.Add(new DoubleProperty(PropertyNames.Amount3, 1, 0.01, 16));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount4, Amount4Options.Amount4Option1, false));
            // Amount5 links the two edge ratios and starts off; Amount6 selects bilinear sampling
            // and starts on.
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));
            props.Add(new BooleanProperty(PropertyNames.Amount6, true));
            
            return new PropertyCollection(props);
        }

        /// <summary>
        /// Render-time copies of the properties; the initialisers match the property defaults.
        /// </summary>
        byte Amount4;
        bool Amount5;
        bool Amount6 = true;
        double Amount1 = 1;
        double Amount2 = 1;
        double Amount3 = 1;

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the generated controls and only relabels them and tunes slider and
            // spinner steps.
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "伸縮率１（上底／左辺）");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "伸縮率２（下底／右辺）");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "伸縮率３（高さ／幅）");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "遠近／台形及び垂直方向／水平方向");
            // Option labels are set on the control found for Amount4, one per enum value.
            PropertyControlInfo Amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option1, "遠近／垂直方向の変形");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option2, "遠近／水平方向の変形");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option3, "台形／垂直方向の変形");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option4, "台形／水平方向の変形");

            // Display names are emptied so the description text is what labels each checkbox.
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "伸縮率１と２をリンク (伸縮率１のスライダを使用）");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "高画質");


            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Render reads only these fields, never the token, so they must be filled here first.
            Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            // The choice value is the boxed enum; casting through int gives 0 to 3 in option
            // order.
            Amount4 = (byte)((int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount4).Value);
            Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "遠近変形 v2.1";
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            // Handles only the slice rois[startIndex] to rois[startIndex + length - 1], each
            // rectangle on its own.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Works by inverse mapping: every destination pixel in rect asks where it comes from in
        /// src. Sizes come from the whole surface, not rect, so the result does not depend on how
        /// the image is split into rectangles.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Linking overwrites the Amount2 field itself, so it stays equal to Amount1 until
            // OnSetRenderInfo reads the token again.
            if (Amount5)
            {
                Amount2 = Amount1;
            }

            // Converts a ratio into an offset: 0.5 gives 1, 1 gives 0, 2 gives -0.5.
            double P1 = (1 - Amount1) / Amount1;
            double P2 = (1 - Amount2) / Amount2;
            double P4;
            // Reciprocal of the third ratio stretches the other axis: Amount3 of 2 gives 0.5, so
            // destination row 100 reads source row 50 in trapezoid mode.
            double P5 = 1 / Amount3;
            double P6 = 1 / Amount3;
            double T, P, K, L, RbL, RtL, GbL, GtL, BbL, BtL, AbL, AtL;
            double R = 0;
            double Q = 0;
            int i, j, x0, x1, y0, y1, Base, Height, AdtL, AdtR, StL, StR, SpL, SpR;
            double YsL, YsR, XsY, XsX;
            ColorBgra dest, pixelBbL, pixelBbR, pixelTbL, pixelTbR, colorPrimary, colorSecondary, colorT;

            Rectangle bounds = dst.Bounds;
            // Right and Bottom serve as width and height because a surface's bounds start at the
            // origin.
            SpR = bounds.Right;
            SpL = bounds.Bottom;
            StR = 1;
            StL = 1;
            AdtL = 1;
            AdtR = 1;
            // With the unit constants, YsL is P1, YsR is P2, XsY is height times (1 + P2) and XsX
            // is width times (1 + P2); for height 200 and Amount2 0.5, P2 is 1 and XsY is 400.
            YsL = AdtL * P1;
            YsR = AdtR * P2;
            XsY = SpL * (StL + YsR) / StR;
            XsX = SpR * (StL + YsR) / StR;

            Base = SpR;
            Height = SpL;

            colorPrimary = EnvironmentParameters.PrimaryColor;
            colorSecondary = EnvironmentParameters.SecondaryColor;

            // Primary colour with zero alpha, written wherever the mapped position falls outside
            // the source.
            colorT = colorPrimary;
            colorT.A = 0;

            // Copies rect from src first; the second pass below writes every pixel of rect again.
            for (i = rect.Top; i < rect.Bottom; i++)
            {
                for (j = rect.Left; j < rect.Right; j++)
                {
                    dst[j, i] = src[j, i];
                }
            }

            for (i = rect.Top; i < rect.Bottom; i++)
            {
                for (j = rect.Left; j < rect.Right; j++)
                {
                    // Mode 0: each row gets its own horizontal scale, blending from Amount1 at row
                    // 0 to Amount2 at row Amount3 times height. R scales the distance from centre
                    // column Base / 2 (integer division). For width 100, Amount1 0.5, Amount2 1,
                    // Amount3 1 at row 0, P4 is 2 and j = 75 gives R = 100, which is outside, so
                    // the top edge shrinks to half width.
                    if (Amount4 == 0)
                    {
                        P4 = 1 / (Amount1 + ((Amount2 - Amount1) * P6 * i / SpL));
                        R = P4 * (j - (Base / 2)) + (Base / 2);

                        // Foreshortened row lookup; with equal ratios it reduces to i / Amount3.
                        // At i = 0 the double division yields infinity, so Q becomes 0 rather than
                        // throwing.
                        if (Amount1 <= Amount2)
                        {
                            Q = (YsL + StL) / ((StL / (i / Amount3)) + (YsL - YsR) / XsY);
                            Q = Q * SpL / XsY;
                        }

                        if (Amount1 > Amount2)
                        {
                            // Variant used when the first ratio is larger; it also gives Q = 0 at
                            // row 0, and the final factor rescales by 1 + YsR.
                            Q = i / Amount3 * (StL + YsL) / (StL - (i / Amount3 * (YsR - YsL) / XsY));
                            Q = Q * StL / (StL + YsR);
                        }
                    }

                    // Mode 1 mirrors mode 0 with rows and columns swapped: the scale varies with
                    // column j across the width, Q scales about centre row Height / 2, and R is
                    // foreshortened using XsX.
                    if (Amount4 == 1)
                    {
                        P4 = 1 / (Amount1 + ((Amount2 - Amount1) * P6 * j / SpR));
                        Q = P4 * (i - (Height / 2)) + (Height / 2);

                        if (Amount1 <= Amount2)
                        {
                            R = (YsL + StL) / ((StL / (j / Amount3)) + (YsL - YsR) / XsX);
                            R = R * SpR / XsX;
                        }

                        if (Amount1 > Amount2)
                        {
                            R = j / Amount3 * (StL + YsL) / (StL - (j / Amount3 * (YsR - YsL) / XsX));
                            R = R * StL / (StL + YsR);
                        }

                    }


                    // Mode 2 keeps the per-row horizontal scaling of mode 0 but maps rows
                    // linearly, without foreshortening.
                    if (Amount4 == 2)
                    {
                        P4 = 1 / (Amount1 + ((Amount2 - Amount1) * P6 * i / SpL));
                        R = P4 * (j - (Base / 2)) + (Base / 2);
                        Q = P6 * i;
                    }

                    // Mode 3 is mode 2 transposed: per-column vertical scaling and a linear column
                    // mapping.
                    if (Amount4 == 3)
                    {
                        P4 = 1 / (Amount1 + ((Amount2 - Amount1) * P6 * j / SpR));
                        Q = P4 * (i - (Height / 2)) + (Height / 2);
                        R = P5 * j;
                    }

                    if (Amount6 == false)
                    {
                        // Upper limits of Base - 0.5 and Height - 0.5 keep rounding from reaching
                        // Base or Height: for width 100, R = 99.4 reads column 99, while R = 99.5
                        // is rejected.
                        if (R >= 0 && R < Base - 0.5 && Q >= 0 && Q < Height - 0.5)
                        {
                            // Adding 0.5 then truncating rounds to nearest, because R and Q are
                            // non-negative here.
                            x0 = (int)(R + 0.5);
                            y0 = (int)(Q + 0.5);

                            dst[j, i] = src[x0, y0];
                        }

                        else
                        {
                            dst[j, i] = colorT;
                        }
                    }
                    else if (Amount6 == true)
                    {
                        // Any position inside the surface is accepted; x1 and y1 fall back to x0
                        // and y0 on the last column or row, so the four reads stay in bounds.
                        if (R >= 0 && R < Base && Q >= 0 && Q < Height)
                        {
                            x0 = (int)R;
                            if (x0 < 0)
                            {
                                x0 = 0;
                            }

                            x1 = x0 + 1;
                            if (x1 > Base - 1)
                            {
                                x1 = x0;
                            }

                            y0 = (int)Q;
                            if (y0 < 0)
                            {
                                y0 = 0;
                            }

                            y1 = y0 + 1;
                            if (y1 > Height - 1)
                            {
                                y1 = y0;
                            }

                            // Fractional offsets give the weights: R = 10.25 gives x0 10, x1 11, P
                            // 0.25, T 0.75, so column 10 weighs three times column 11.
                            P = R - x0;
                            T = 1 - P;
                            L = Q - y0;
                            K = 1 - L;

                            dest = dst[j, i];

                            pixelBbL = src[x0, y0];
                            // When either ratio is below 1 the image shrinks and leaves
                            // transparent margins; zeroing alpha on samples taken from the
                            // outermost column or row fades the warped edge into them. Only alpha
                            // is cleared, colour channels keep their values.
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                if (x0 == 0)
                                {
                                    pixelBbL.A = 0;
                                }
                            }
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                if (y0 == 0)
                                {
                                    pixelBbL.A = 0;
                                }
                            }

                            pixelBbR = src[x1, y0];
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                // Right-hand samples test x0 against the last column, where x1 has
                                // been clamped onto x0.
                                if (x0 == Base - 1)
                                {
                                    pixelBbR.A = 0;
                                }
                            }
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                if (y0 == 0)
                                {
                                    pixelBbR.A = 0;
                                }
                            }

                            pixelTbL = src[x0, y1];
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                if (x0 == 0)
                                {
                                    pixelTbL.A = 0;
                                }
                            }
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                // y1 samples test y0 against the last row, where y1 has been
                                // clamped onto y0.
                                if (y0 == Height - 1)
                                {
                                    pixelTbL.A = 0;
                                }
                            }

                            pixelTbR = src[x1, y1];
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                if (x0 == Base - 1)
                                {
                                    pixelTbR.A = 0;
                                }
                            }
                            if (Amount1 < 1 || Amount2 < 1)
                            {
                                if (y0 == Height - 1)
                                {
                                    pixelTbR.A = 0;
                                }
                            }

                            // Each channel is blended along the row at y0 and at y1, then between
                            // the two rows; the byte cast truncates, and channels are weighted
                            // independently of alpha.
                            RbL = (pixelBbL.R * T) + (pixelBbR.R * P);
                            RtL = (pixelTbL.R * T) + (pixelTbR.R * P);
                            dest.R = (byte)((RbL * K) + (RtL * L));

                            GbL = (pixelBbL.G * T) + (pixelBbR.G * P);
                            GtL = (pixelTbL.G * T) + (pixelTbR.G * P);
                            dest.G = (byte)((GbL * K) + (GtL * L));

                            BbL = (pixelBbL.B * T) + (pixelBbR.B * P);
                            BtL = (pixelTbL.B * T) + (pixelTbR.B * P);
                            dest.B = (byte)((BbL * K) + (BtL * L));

                            AbL = (pixelBbL.A * T) + (pixelBbR.A * P);
                            AtL = (pixelTbL.A * T) + (pixelTbR.A * P);
                            dest.A = (byte)((AbL * K) + (AtL * L));

                            dst[j, i] = dest;
                        }

                        else
                        {
                            // Positions outside the source become the transparent fill.
                            dst[j, i] = colorT;
                        }
                    }
                }
            }
        }
    }
}
