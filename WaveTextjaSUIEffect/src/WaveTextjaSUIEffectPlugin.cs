/*
 * Draws text along a sine wave over the image as a Paint.NET effect, and supplies the plugin's
 * information to the host. OnCreatePropertyCollection declares fifteen settings and
 * OnCreateConfigUI labels them. OnSetRenderInfo copies the confirmed values into the Amount
 * fields. OnRender then calls Render once per region of interest, and every call reads those
 * shared fields. Render copies the source pixels of its rectangle and then draws the whole
 * repeated text clipped to that rectangle, so the regions together form one picture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace WaveTextjaSUIEffect
{
	public class PluginSupportInfo
		: IPluginSupportInfo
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
				// Takes the first AssemblyCopyrightAttribute on this assembly, so the assembly
				// must carry one or the [0] index throws.
				return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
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
                return new Uri("http://plugins.example/");
            }
        }
	}

	/// <summary>
	/// Links the support info above to the effect. The DisplayName is given here directly, not read
	/// from the product attribute.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "WaveTextjaSUI")]
	public class WaveTextjaSUIEffectPlugin
		: PaintDotNet.Effects.PropertyBasedEffect
	{
		public static string StaticName
		{
			get
			{
				return "ウェーブテキストSUI";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				// Loads the icon from an embedded resource found relative to this type's
				// namespace. A new Bitmap is built on each access.
				return new Bitmap(typeof(WaveTextjaSUIEffectPlugin), "Wave Text.png");
			}
		}

        /// <summary>
        /// Keys for the fifteen settings. OnCreatePropertyCollection, OnCreateConfigUI and
        /// OnSetRenderInfo all use them, so the three must stay in step.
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
			Amount15
		}

		/// <summary>
		/// Working copies of the settings, filled by OnSetRenderInfo and read by Render. The
		/// initial values only matter before the first token arrives.
		/// </summary>
		private string Amount1 = "";
		/// <summary>
		/// Replaced on each OnSetRenderInfo, with the old instance disposed. Render may also swap
		/// it for Arial.
		/// </summary>
		private FontFamily Amount2 = new FontFamily("Arial");
		private int Amount3 = 16;
		private int Amount4 = 0;
		private bool Amount5 = false;
		/// <summary>
		/// Center of the text, from -1 to 1 on each axis. Render maps (0, 0) to the middle of the
		/// canvas.
		/// </summary>
		private Pair<double, double> Amount6 = Pair.Create(0.0, 0.0);
		private bool Amount7 = false;
		private int Amount8 = 1;
		private int Amount9 = 200;
		private int Amount10 = 200;
		private int Amount11 = 10;
		private double Amount12 = 0;
		private bool Amount13 = false;
		private bool Amount14 = false;
		private bool Amount15 = false;
		// Render runs on several threads at once; this guards the font check below.
		private readonly object fontLock = new object();

		/// <summary>
		/// Passes the name, icon and submenu to the base class, and marks the effect configurable
		/// so that a dialog is shown.
		/// </summary>
		public WaveTextjaSUIEffectPlugin()
			: base(StaticName, StaticIcon, "テキストフォーメーション", EffectFlags.Configurable)
		{
		}

		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();
            // Text of at most 512 characters, empty by default. With empty text, Render only
            // copies the source.
            props.Add(new StringProperty(PropertyNames.Amount1, "", 512));
            InstalledFontCollection installedFontCollection = new InstalledFontCollection();
            FontFamily[] installedFont_array = installedFontCollection.Families;
            installedFontCollection.Dispose();
            // The installed families become the choices, and index 0, the first family listed, is
            // the default.
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount2, installedFont_array,0,false));
			// Font size in points, from 2 to 288.
			props.Add(new Int32Property(PropertyNames.Amount3, 16,2,288));
			// Size reduction, from 0 to 288. In Render, 0 turns shrinking off.
			props.Add(new Int32Property(PropertyNames.Amount4, 0,0,288));
			props.Add(new BooleanProperty(PropertyNames.Amount5, false));
			props.Add(new DoubleVectorProperty(PropertyNames.Amount6, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
			props.Add(new BooleanProperty(PropertyNames.Amount7, false));
			// Repeat count, from 1 to 100, so the text always appears at least once.
			props.Add(new Int32Property(PropertyNames.Amount8, 1,1,100));
			// The x and y pitches, from 0 to 1000, are both halved in Render.
			props.Add(new Int32Property(PropertyNames.Amount9, 200,0,1000));
			props.Add(new Int32Property(PropertyNames.Amount10, 200,0,1000));
			// Per-character step, from -100 to 100. A negative step runs the text leftward from
			// the center.
			props.Add(new Int32Property(PropertyNames.Amount11, 10,-100,100));
			// Added to the wave phase in Render.
			props.Add(new DoubleProperty(PropertyNames.Amount12, 0,-90,90));
			props.Add(new BooleanProperty(PropertyNames.Amount13, false));
			props.Add(new BooleanProperty(PropertyNames.Amount14, false));
			props.Add(new BooleanProperty(PropertyNames.Amount15, false));
			return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			// Starts from the default controls and then sets captions. Each checkbox gets an empty
			// display name, and its caption is set as the Description.
			ControlInfo configUI = CreateDefaultConfigUI(props);
			
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "テキスト");
			configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.MultiLineText);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.ShowResetButton, true);
			
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "フォント");
			PropertyControlInfo FontFamilyPropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount2);
			// Labels each font choice with its family name.
			InstalledFontCollection installedFontCollection = new InstalledFontCollection();
			FontFamily[]  installedFont_array = installedFontCollection.Families;
			installedFontCollection.Dispose();
			foreach (FontFamily fontFamily in installedFont_array)
			{
				FontFamilyPropertyControl.SetValueDisplayName(fontFamily, fontFamily.Name);
			}
			
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "フォントサイズ");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "フォントサイズの縮小率");
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "縮小率反転");
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "中心位置");
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
			// Shows the source image under the center picker, so the chosen point can be placed on
			// the picture.
			Surface Source = EnvironmentParameters.SourceSurface;
			Bitmap bitmap = Source.CreateAliasedBitmap();
			ImageResource image = ImageResource.FromImage(bitmap);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.StaticImageUnderlay, image);
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "x/y交換");
			configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "テキストの繰り返し回数");
			configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "x ピッチ");
			configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "y ピッチ");
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "文字ピッチ");
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "テキストの開始角");
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.Description, "サウンドウェーブ");
			configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.Description, "対称");
			configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.Description, "反転");
			return configUI;
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			// Runs before rendering with the confirmed token. Each value is copied into a field,
			// so Render never reads the token.
			Amount1 = ((StringProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            FontFamily Font_Family = (FontFamily)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            // The chosen family is recreated by name, so rendering uses its own FontFamily
            // instance. The previous instance is no longer used.
            Amount2.Dispose();
            Amount2 = new FontFamily(Font_Family.Name);
            Amount3 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount3)).Value;
			Amount4 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount4)).Value;
			Amount5 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount5)).Value;
			Amount6 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount6)).Value;
			Amount7 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount7)).Value;
			Amount8 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount8)).Value;
			Amount9 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount9)).Value;
			Amount10 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount10)).Value;
			Amount11 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount11)).Value;
			Amount12 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount12)).Value;
			Amount13 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount13)).Value;
			Amount14 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount14)).Value;
			Amount15 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount15)).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
            // Add help button to Effect UI
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "ウェーブテキストSUI　v1.2";
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			if (length == 0) return;
			// Handles only the rois from startIndex up to startIndex + length - 1.
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		private void Render(Surface dst, Surface src, Rectangle rect)
		{
			ColorBgra PrimaryColor = this.EnvironmentParameters.PrimaryColor;
			// Brush in the primary color, disposed at the end of Render.
			SolidBrush PrimaryColor_Brush = new SolidBrush(Color.FromArgb(PrimaryColor.A, PrimaryColor.R, PrimaryColor.G, PrimaryColor.B));
			// Canvas size comes from the right and bottom edges of the whole surface, not from
			// rect, so every call puts the center at the same point.
			int dst_Width,dst_Height;dst_Width = dst.Bounds.Right; dst_Height = dst.Bounds.Bottom;
			double xy_x_d,xy_y_d;
			// Maps -1..1 to 0..1. For example, Amount6 = (0.5, -1) on an 800 by 600 canvas gives
			// 0.75 and 0, so the origin lands at (600, 0).
			xy_x_d = (Amount6.First + 1) / 2; xy_y_d = (Amount6.Second + 1) / 2;
			int xy_x_i,xy_y_i;xy_x_i = (int)Math.Round(xy_x_d * dst_Width);xy_y_i = (int)Math.Round(xy_y_d * dst_Height);
			RenderArgs dstArgs = new RenderArgs(dst);
			Graphics GrapX = dstArgs.Graphics;
			GrapX.TextRenderingHint = TextRenderingHint.AntiAlias;
			// Every call draws all the characters, and the clip keeps the ink inside rect, so
			// regions belonging to other calls are left alone.
			using (Region clip = new Region(rect)) GrapX.Clip = clip;
			// Moves the origin to the chosen center, so character positions below are relative to
			// it.
			GrapX.TranslateTransform(xy_x_i, xy_y_i);
			int Amount1_length = Amount1.Length;
			// One entry per character of the repeated text.
			string[] Amount1_str_array = new string[Amount8 * Amount1_length];
			int matsu_Amount3 = 0;
			int rooter_Amount4 = 0;
			// Half the x pitch, used as the divisor for the phase. It is at least 1, so an x pitch
			// of 0 or 1 acts like 2.
			int pai_Amount9 = Math.Max(Amount9/2, 1);
			// Largest wave height, half of the y pitch.
			int ido_Amount10 = Amount10/2;
			// Running offset along the text, advanced before each character is drawn.
			double syuki_Amount11 = 0; // orizin
			int length = 0;
			string Amount1_str = "";
			// Reduction value, capped per character below before it is used as a divisor.
			int matsu_Amount3_mod = Amount4;
			string syomeikun = " You can not use Font-";
			string syomeikun2 = " . \n It does not support FontStyle-Regular.\n Changes Font-Arial";
			// Fonts without a Regular style are replaced with Arial. The field itself is
			// overwritten, so later calls see Arial. One thread at a time checks it, so only the
			// first warns and the others find Arial.
			lock (fontLock)
			{
				if (Amount2.IsStyleAvailable(FontStyle.Regular) != true)
				{
					MessageBox.Show(syomeikun + Amount2.Name + syomeikun2,"Font Error");
					Amount2 = new FontFamily("Arial");
				}
			}
			// Source pixels go in first, and the text is then drawn over them.
			for (int y = rect.Top; y < rect.Bottom;y++)
			{
				for (int x = rect.Left; x < rect.Right;x++)
				{
					dst[x,y] = src[x,y];
				}
			}
			if (Amount1 != "")
			{
				// Builds the text repeated Amount8 times and splits it into single UTF-16 code
				// units.
				for (int x = 0;x < Amount8;x++)
				{
					Amount1_str = Amount1_str + Amount1;
				}
				length = (Amount1_length * Amount8);
				for (int x = 0;x < length;x++)
				{
					Amount1_str_array[x] = Amount1_str.Substring(x,1);
				}
				for (int x = 0;x < length;x++)
				{
					// Character x sits at (x + 1) times Amount11. With Amount11 = 10, the first
					// character is at 10 and the second at 20.
					syuki_Amount11 = syuki_Amount11 + Amount11;
					// Phase in radians, π per half x pitch, so one full wave spans the x pitch.
					// With Amount9 = 200 and an offset of 50, the phase is π·50/100 = π/2, the
					// crest.
					double syuki_tani_Amount11 = (Math.PI * syuki_Amount11) / pai_Amount9;
					// Symmetric mode. When Amount13 is set, the height grows from 0 at the ends to
					// ido_Amount10 at the middle; otherwise it stays at ido_Amount10. The size is
					// full at the middle and shrinks toward both ends, and Amount5 makes the ends
					// largest instead.
					if (Amount14 == true && Amount15 == false)
					{
						if (x < length/2)
						{
						rooter_Amount4 = (ido_Amount10 * 2 * x / length);
						if (Amount13 != true){rooter_Amount4 = ido_Amount10;}
						// Capping the reduction at Amount3 - 1 keeps the divisor Amount3 -
						// matsu_Amount3_mod at least 1. For example, Amount3 = 16 and Amount4 = 12
						// give a divisor of 4, so one point is lost per 4 characters away from the
						// full-size point.
						if (matsu_Amount3_mod >= Amount3){matsu_Amount3_mod = Amount3 - 1;}
						if (Amount5 != true){matsu_Amount3 = Amount3 - (length/2 - x) / (Amount3 - matsu_Amount3_mod);}
						else{matsu_Amount3 = Amount3 - x / (Amount3 - matsu_Amount3_mod);}
						// If Amount4 is 0, the size stays at Amount3. In all cases the result is
						// held within 1 to Amount3 points.
						if (Amount4 == 0){matsu_Amount3 = Amount3;}
						if (matsu_Amount3 <= 0){matsu_Amount3 = 1;}
						if (matsu_Amount3 > Amount3){matsu_Amount3 = Amount3;}
						}

						if (x >= length/2) 
						{
						rooter_Amount4 = (ido_Amount10 * 2 * (length - x) / length);
						if (Amount13 != true){rooter_Amount4 = ido_Amount10;}
						if (matsu_Amount3_mod >= Amount3){matsu_Amount3_mod = Amount3 - 1;}
						if (Amount5 != true){matsu_Amount3 = Amount3 - (x - length/2) / (Amount3 - matsu_Amount3_mod);}
						else{matsu_Amount3 = Amount3 - (length - x) / (Amount3 - matsu_Amount3_mod);}
						if (Amount4 == 0){matsu_Amount3 = Amount3;}
						if (matsu_Amount3 <= 0){matsu_Amount3 = 1;}
						if (matsu_Amount3 > Amount3){matsu_Amount3 = Amount3;}
						}
						if(rooter_Amount4 < 0){rooter_Amount4 = 0;}
					}
					
					// Symmetric and inverted. When Amount13 is set, the height is largest at the
					// ends and 0 at the middle. The size follows the same rule as the branch
					// above.
					if (Amount14 == true && Amount15 == true)
					{
						if (x < length/2) 
						{
						rooter_Amount4 = (ido_Amount10 * 2 * (length/2 - x) / length);
						if (Amount13 != true){rooter_Amount4 = ido_Amount10;}
						if (matsu_Amount3_mod >= Amount3){matsu_Amount3_mod = Amount3 - 1;}
						if (Amount5 != true){matsu_Amount3 = Amount3 - (length/2 - x) / (Amount3 - matsu_Amount3_mod);}
						else{matsu_Amount3 = Amount3 - x / (Amount3 - matsu_Amount3_mod);}
						if (Amount4 == 0){matsu_Amount3 = Amount3;}
						if (matsu_Amount3 <= 0){matsu_Amount3 = 1;}
						if (matsu_Amount3 > Amount3){matsu_Amount3 = Amount3;}	
						}
						if (x >= length/2) 
						{
						rooter_Amount4 = (ido_Amount10 * 2 * (x - length/2) / length);
						if (Amount13 != true){rooter_Amount4 = ido_Amount10;}
						if (matsu_Amount3_mod >= Amount3){matsu_Amount3_mod = Amount3 - 1;}
						if (Amount5 != true){matsu_Amount3 = Amount3 - (x - length/2) / (Amount3 - matsu_Amount3_mod);}
						else{matsu_Amount3 = Amount3 - (length - x) / (Amount3 - matsu_Amount3_mod);}
						if (Amount4 == 0){matsu_Amount3 = Amount3;}
						if (matsu_Amount3 <= 0){matsu_Amount3 = 1;}
						if (matsu_Amount3 > Amount3){matsu_Amount3 = Amount3;}
						}
					}
					// Plain mode. When Amount13 is set, the height rises from 0 at the first
					// character toward ido_Amount10. For example, length 20 and ido_Amount10 = 100
					// give character 5 a height of 100·5/20 = 25. The size falls from Amount3
					// along the text, and Amount5 makes it grow instead.
					if (Amount14 == false && Amount15 == false)
					{
						rooter_Amount4 = (ido_Amount10 * x / length);
						if (Amount13 != true){rooter_Amount4 = ido_Amount10;} 
						if(rooter_Amount4 < 0){rooter_Amount4 = 0;}
						if (matsu_Amount3_mod >= Amount3){matsu_Amount3_mod = Amount3 - 1;}
						if (Amount5 != true){matsu_Amount3 = Amount3 - x / (Amount3 - matsu_Amount3_mod);}
						else{matsu_Amount3 = Amount3 - (length - x) / (Amount3 - matsu_Amount3_mod);}
						if (Amount4 == 0){matsu_Amount3 = Amount3;}
						if (matsu_Amount3 <= 0){matsu_Amount3 = 1;}
						if (matsu_Amount3 > Amount3){matsu_Amount3 = Amount3;}
					}
					// Mirror of the plain branch. The height falls from ido_Amount10 toward 0, and
					// the size grows along the text unless Amount5 is set.
					if (Amount14 == false && Amount15 == true)
					{
						rooter_Amount4 = (ido_Amount10 * (length - x) / length);
						if (Amount13 != true){rooter_Amount4 = ido_Amount10;}
						if(rooter_Amount4 < 0){rooter_Amount4 = 0;}
						if (matsu_Amount3_mod >= Amount3){matsu_Amount3_mod = Amount3 - 1;}
						if (Amount5 != true){matsu_Amount3 = Amount3 - (length - x) / (Amount3 - matsu_Amount3_mod);}
						else{matsu_Amount3 = Amount3 - x / (Amount3 - matsu_Amount3_mod);}
						if (Amount4 == 0){matsu_Amount3 = Amount3;}
						if (matsu_Amount3 <= 0){matsu_Amount3 = 1;}
						if (matsu_Amount3 > Amount3){matsu_Amount3 = Amount3;}
					}
					
					int xi_2, yi_2;
					xi_2 = (int)(syuki_Amount11);
					// Wave height for this character. Amount12 is added to the phase as it stands,
					// in radians.
					yi_2 = (int)(rooter_Amount4 * Math.Sin(syuki_tani_Amount11 + Amount12));
					// The size is in whole points.
					Font Amount1_font = new Font(Amount2,matsu_Amount3);
					// The measured box is used to center each character on its point on the curve.
					Size Amount1_size = TextRenderer.MeasureText(Amount1_str_array[x],Amount1_font);
					// With Amount7 set, the axes swap: the text advances downward by xi_2 and the
					// wave moves it sideways by -yi_2.
					if (Amount7 == true)
					{
						GrapX.DrawString(Amount1_str_array[x],Amount1_font,PrimaryColor_Brush,-Amount1_size.Width / 2 - yi_2,xi_2 - Amount1_size.Height / 2);
					} else
					{
						// The character is centered at (xi_2, -yi_2). The sign is flipped because
						// screen y grows downward, so a positive sine lifts the character.
						GrapX.DrawString(Amount1_str_array[x],Amount1_font,PrimaryColor_Brush,xi_2 - Amount1_size.Width / 2,-Amount1_size.Height / 2 - yi_2);
					}
					// A new font is made for each character because the size can change per
					// character, and each one is disposed after drawing.
					Amount1_font.Dispose();

				}
			}
			PrimaryColor_Brush.Dispose();
			// Disposes the RenderArgs that wrapped dst for drawing.
			dstArgs.Dispose();
		}
	}
}
