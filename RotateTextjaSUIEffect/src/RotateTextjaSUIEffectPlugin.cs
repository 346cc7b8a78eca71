/*
 * A Paint.NET effect that draws up to three lines of text over a copy of the source image, rotated
 * about a chosen point of the selection. OnCreatePropertyCollection defines thirteen settings, and
 * OnCreateConfigUI labels them and shows the source image under the centre picker. OnSetRenderInfo
 * copies the token's values into the Amount fields, and OnRender hands each rectangle to Render.
 * Render reads those shared fields, copies the tile's source pixels, then draws the text through a
 * Graphics that is clipped to the tile, moved to the centre point and rotated. The only field
 * Render writes is the font family, and that write happens under a lock.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;

namespace RotateTextjaSUIEffect
{
	/// <summary>
	/// Points the host at PluginSupportInfo for the credits shown for this effect.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "RotateTextjaSUI")]
	public class RotateTextjaSUIEffectPlugin
		: PropertyBasedEffect
	{
		public static string StaticName
		{
			get
			{
				return "回転テキストSUI";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				// Loads the embedded resource "Rotate Text.png", located relative to this type's
				// namespace.
				return new Bitmap(typeof(RotateTextjaSUIEffectPlugin), "Rotate Text.png");
			}
		}

		/// <summary>
		/// Each name keys one property, and the Amount field of the same name caches its value.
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
			Amount13
		}

		/// <summary>
		/// These fields are filled by OnSetRenderInfo before rendering, so their initial values
		/// matter only until the first token arrives. Amount1, Amount3 and Amount5 hold the three
		/// text lines.
		/// </summary>
		string Amount1 = "";
		/// <summary>
		/// Amount2, Amount4 and Amount6 are the x positions of the three lines in the moved and
		/// rotated coordinates.
		/// </summary>
		int Amount2;
		string Amount3 = "";
		int Amount4;
		string Amount5 = "";
		int Amount6;
		/// <summary>
		/// Replaced on every OnSetRenderInfo, and replaced by Arial in Render if the family lacks a
		/// Regular style.
		/// </summary>
		System.Drawing.FontFamily Amount7 = new System.Drawing.FontFamily("Arial");
		int Amount8 = 20;
		int Amount9 = 0;
		bool Amount10 = false;
		bool Amount11 = false;
		/// <summary>
		/// Each component lies in -1..1 and is mapped to a fraction of the selection's width or
		/// height in Render.
		/// </summary>
		Pair<double, double> Amount12 = Pair.Create(0.0, 0.0);
		double Amount13 = 30;
		// Tiles render on several threads at once; this guards the font check in Render.
		readonly object fontLock = new object();

		/// <summary>
		/// EffectFlags.Configurable makes the host show the dialog built below before rendering.
		/// </summary>
		public RotateTextjaSUIEffectPlugin() : base(StaticName, StaticIcon, "テキストフォーメーション", EffectFlags.Configurable)
		{
		}

		#region UI Initialization
		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();

			props.Add(new StringProperty(PropertyNames.Amount1, "", 255));
			props.Add(new Int32Property(PropertyNames.Amount2, 0, -500, 500));
			props.Add(new StringProperty(PropertyNames.Amount3, "", 255));
			props.Add(new Int32Property(PropertyNames.Amount4, 0, -500, 500));
			props.Add(new StringProperty(PropertyNames.Amount5, "", 255));
			props.Add(new Int32Property(PropertyNames.Amount6, 0, -500, 500));
			FontFamily[] afonts;
			// The family array is kept after the collection is disposed. Index 0 in the next line
			// makes the first installed family the default.
			using (InstalledFontCollection ifc = new InstalledFontCollection()) afonts = ifc.Families;
			props.Add(new StaticListChoiceProperty(PropertyNames.Amount7, afonts, 0, false));
			// Font size ranges from 8 to 288, and Amount9 (same upper bound) is extra spacing
			// added to it between lines.
			props.Add(new Int32Property(PropertyNames.Amount8, 20, 8, 72 * 4));
			props.Add(new Int32Property(PropertyNames.Amount9, 0, 0, 72 * 4));
			props.Add(new BooleanProperty(PropertyNames.Amount10, false));
			props.Add(new BooleanProperty(PropertyNames.Amount11, false));
			props.Add(new DoubleVectorProperty(
				PropertyNames.Amount12, // Name
				 Pair.Create(0.0, 0.0), // Default value
				 Pair.Create(-1.0, -1.0), // Min
				 Pair.Create(1.0, 1.0))); // Max
			// The rotation angle is in degrees from -180 to 180, defaulting to 30.
			props.Add(new DoubleProperty(PropertyNames.Amount13, 30, -180, 180));
			
			return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = CreateDefaultConfigUI(props);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "1行");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "テキスト移動");
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "2行");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "テキスト移動");
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "3行");
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "テキスト移動");
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "フォント");
			// The list values are FontFamily objects, so each one is given its Name as the text
			// the dropdown shows.
			PropertyControlInfo setFonts = configUI.FindControlForPropertyName(PropertyNames.Amount7);
			FontFamily[] afonts;
			using (InstalledFontCollection ifc = new InstalledFontCollection()) afonts = ifc.Families;
			foreach (FontFamily ifonts in afonts)
			{
				setFonts.SetValueDisplayName(ifonts, ifonts.Name);
			}
			configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "フォントサイズ");
			configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "ピッチ");
			// Empty display name with the label moved to Description, so the text appears beside
			// the checkbox itself.
			configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "太字");
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.Description, "斜体");
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "中心位置");
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

			Surface s = this.EnvironmentParameters.SourceSurface;
			// The dialog shows the underlay after this returns, so the bitmap stays undisposed.
			Bitmap b = s.CreateAliasedBitmap();
			ImageResource ir = ImageResource.FromImage(b);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.StaticImageUnderlay, ir);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, "回転角");
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			return configUI;
		}
		#endregion

		#region Token Caching
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			// Copies every setting out of the token so Render can read plain fields instead of the
			// property collection.
			Amount1 = newToken.GetProperty<StringProperty>(PropertyNames.Amount1).Value;
			Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
			Amount3 = newToken.GetProperty<StringProperty>(PropertyNames.Amount3).Value;
			Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
			Amount5 = newToken.GetProperty<StringProperty>(PropertyNames.Amount5).Value;
			Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
			// undoのエラー対策。hFontか何かがアンドゥのスタックを壊してしまう模様
			FontFamily fontf = (FontFamily)(newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount7).Value);
			// Copies the chosen family by name into a fresh FontFamily instead of keeping the list
			// item, per the undo note above. The previous copy is no longer used.
			Amount7.Dispose();
			Amount7 = new System.Drawing.FontFamily(fontf.Name);
			Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
			Amount9 = newToken.GetProperty<Int32Property>(PropertyNames.Amount9).Value;
			Amount10 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount10).Value;
			Amount11 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount11).Value;
			Amount12 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount12).Value;
			Amount13 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount13).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}
		#endregion

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// add a help button to the window
			props[ControlInfoPropertyNames.WindowHelpContent].Value = "回転テキスト v1.1";

			base.OnCustomizeConfigUIWindowProperties(props);
		}

		#region Render
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// An empty batch has nothing to render.
			if (length == 0)
			{
				return;
			}

			for (int i = startIndex; i < startIndex + length; i++)
			{
				// Each call covers one rectangle, and Render clips all its drawing to that
				// rectangle.
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		void Render(Surface dst, Surface src, Rectangle rect)
		{
			// The selection's bounding box is the frame for the centre point, not the whole
			// canvas.
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			ColorBgra palcol = this.EnvironmentParameters.PrimaryColor;
			// The text uses the current primary colour, alpha included.
			SolidBrush textbrsh = new SolidBrush(System.Drawing.Color.FromArgb(palcol.A, palcol.R, palcol.G, palcol.B));
			int selectionWidth = selection.Right - selection.Left;
			int selectionHeight = selection.Bottom - selection.Top;
			// Maps -1..1 to 0..1. For example, -1 gives 0 (left edge), 0 gives 0.5 (middle) and 1
			// gives 1 (right edge).
			double wariw = (Amount12.First + 1) / 2.0;
			double warih = (Amount12.Second + 1) / 2.0;
			int translateX = selection.Left + (int)Math.Round(wariw * selectionWidth);
			int translateY = selection.Top + (int)Math.Round(warih * selectionHeight);
			//	描画先
			RenderArgs gfxArgs = new RenderArgs(dst);
			// The Graphics covers the whole destination surface, so the clip set next is what
			// keeps this call inside its own tile.
			Graphics gfx = gfxArgs.Graphics;
			gfx.TextRenderingHint = TextRenderingHint.AntiAlias;
			using (System.Drawing.Region clip = new System.Drawing.Region(rect)) gfx.Clip = clip; // これ大事
			// Moves the origin to the centre point. Example: a centre X of 0.5 and a selection 200
			// wide give (0.5+1)/2 = 0.75, so 150 pixels right of the selection's left edge.
			gfx.TranslateTransform(translateX, translateY);
			string s1 = "Font-";
			// The message reports that the named font cannot be used because it lacks a Regular
			// style, and that Arial is used instead.
			string s2 = " は使えません。 \nこのフォントは FontStyle-Regularをサポートしていません。\nFont-Arial　に変更します。";
			// Fonts without a Regular style cannot build the default Font below; the family falls
			// back to Arial after warning the user. Render runs per tile, on several threads, so
			// one tile at a time checks: the first warns and the others find Arial.
			lock (fontLock)
			{
				if (!Amount7.IsStyleAvailable(System.Drawing.FontStyle.Regular))
				{
					System.Windows.Forms.MessageBox.Show(s1 + Amount7.Name + s2, "Font Error");
					Amount7 = new System.Drawing.FontFamily("Arial");
				}
			}
			// The source pixels are copied first so that the text is drawn over the original image
			// rather than over empty pixels.
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					dst[x, y] = src[x, y];
				}
			}
			// Rotation is about the translated origin, the chosen centre point. In GDI+ a positive
			// angle turns clockwise on screen, so the value is negated and positive settings turn
			// text counter-clockwise.
			gfx.RotateTransform((float)(-Amount13));
			// Regular style is built first and replaced only when bold or italic is set. The three
			// conditions are mutually exclusive, so at most one replacement runs.
			Font setfont = new Font(Amount7, Amount8);
			if (!Amount10 && Amount11) { setfont.Dispose(); setfont = new Font(Amount7, Amount8, FontStyle.Italic); }
			if (Amount10 && !Amount11) { setfont.Dispose(); setfont = new Font(Amount7, Amount8, FontStyle.Bold); }
			if (Amount10 && Amount11) { setfont.Dispose(); setfont = new Font(Amount7, Amount8, FontStyle.Bold | FontStyle.Italic); }
			// ピッチ
			int setPitch = Amount8 + Amount9;
			// 文字列描画
			gfx.DrawString(Amount1, setfont, textbrsh, Amount2, 0);
			gfx.DrawString(Amount3, setfont, textbrsh, Amount4, (setPitch * 1));
			gfx.DrawString(Amount5, setfont, textbrsh, Amount6, (setPitch * 2));
			// The font, brush and RenderArgs are created per call and so are disposed per call.
			setfont.Dispose();
			textbrsh.Dispose();
			gfxArgs.Dispose();
		}
		#endregion
	}
}
