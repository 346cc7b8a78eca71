/*
 * Implements a Paint.NET adjustment effect that mixes the colour channels. Each output channel is
 * a weighted sum of the source R, G and B values, with integer weights in percent; in monochrome
 * mode a single sum is written to all three channels. OnCreatePropertyCollection declares the
 * settings and OnCreateConfigUI labels them. OnSetRenderInfo copies them into fields, and OnRender
 * passes each rectangle to Render, which reads those fields for every pixel. PluginSupportInfo
 * reports metadata, mostly read from assembly attributes.
 */
using System;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Collections.Generic;
using System.Reflection;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Drawing;


namespace ChannelMixerjaEffect {


	public class PluginSupportInfo : IPluginSupportInfo
	{


		public string Author {
			get {
				return "Pixel Tinker";
			}
		}

		public string Copyright {
			get {
				// Takes element [0] of the attribute array, so an assembly without this attribute
				// makes the getter throw instead of returning null.
				return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}

		public string DisplayName {
			get {
				return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
			}
		}

		public Version Version {
			get {
				return GetType().Assembly.GetName().Version;
			}
		}

		public Uri WebsiteUri {
			get {
				return new Uri("http://plugins.example/");
			}
		}
	}

	[EffectCategory(EffectCategory.Adjustment)]
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="ChannelMixerja")]
	public class ChannelMixerjaEffectPlugin : PropertyBasedEffect
	{
		public static string StaticName
		{
			get
			{
				return "チャンネルミキサー";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				// Bitmap(Type, string) loads an embedded manifest resource whose name is scoped by
				// the given type's namespace, so the PNG must be embedded under that name.
				return new Bitmap(typeof(ChannelMixerjaEffectPlugin), "chmix.png");
			}
		}

		public ChannelMixerjaEffectPlugin() : base(StaticName, StaticIcon, null, EffectFlags.Configurable)
		{
		}

		/// <summary>
		/// Amount1 to Amount9 form a 3x3 weight matrix in row order: 1 to 3 feed output R, 4 to 6
		/// output G, and 7 to 9 output B, from source R, G and B in turn. Amount10 switches
		/// monochrome mode on.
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
			Amount10
		}

		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();

		    // The defaults put 100 on the diagonal and 0 elsewhere, an identity matrix, so the
		    // effect starts by leaving colours unchanged; each weight may range from -200 to 200
		    // percent.
		    props.Add(new Int32Property(PropertyNames.Amount1, 100, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount2, 0, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount3, 0, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount4, 0, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount5, 100, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount6, 0, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount7, 0, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount8, 0, -200, 200));
			props.Add(new Int32Property(PropertyNames.Amount9, 100, -200, 200));
			props.Add(new BooleanProperty(PropertyNames.Amount10, false));

			return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = CreateDefaultConfigUI(props);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "出力R-ソースR（モノクロＲ）");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "出力R-ソースＧ（モノクロＧ）");
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "出力R-ソースB（モノクロＢ）");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "出力G-ソースR");
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "出力G-ソースG");
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "出力G-ソースB");
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "出力B-ソースR");
			configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "出力B-ソースＧ");
			configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "出力B-ソースB");
			// The checkbox gets no caption line, and its text comes from the Description set next.
			configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "モノクロ");

			return configUI;
		}

		/// <summary>
		/// These fields repeat the property defaults. OnSetRenderInfo overwrites them before any
		/// render, and Render reads only these fields.
		/// </summary>
		private int Amount1 = 100;
		private int Amount2 = 0;
		private int Amount3 = 0;
		private int Amount4 = 0;
		private int Amount5 = 100;
		private int Amount6 = 0;
		private int Amount7 = 0;
		private int Amount8 = 0;
		private int Amount9 = 100;
		private bool Amount10 = false;

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
			Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
			Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
			Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
			Amount5 = newToken.GetProperty<Int32Property>(PropertyNames.Amount5).Value;
			Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
			Amount7 = newToken.GetProperty<Int32Property>(PropertyNames.Amount7).Value;
			Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
			Amount9 = newToken.GetProperty<Int32Property>(PropertyNames.Amount9).Value;
			Amount10 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount10).Value;

			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Change the effect's window title
			const string effectName = "チャンネルミキサー v1.1";
			props[ControlInfoPropertyNames.WindowTitle].Value = effectName;
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
			{
			// An empty slice of rectangles returns without touching the destination.
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i)
				{
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
				}
			}

		/// <summary>
		/// Reads only from src and writes only to dst, so every pixel is computed from unmodified
		/// source values whatever order the rectangles are processed in.
		/// </summary>
		void Render(Surface dst, Surface src, Rectangle rect)
		{
		{
			ColorBgra pixel;

			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					pixel = src[x, y];
					// Monochrome mode uses only the output-R weights, Amount1 to Amount3, and
					// ignores Amount4 to Amount9.
					if (Amount10)
					//Monochrome processing
						{
							int x11  = Amount1 * pixel.R;
							int x12  = Amount2 * pixel.G;
							int x13  = Amount3 * pixel.B;
							// Example: R=200, G=100, B=50 with weights 30, 59, 11 gives
							// 6000+5900+550=12450, and 12450/100=124. Integer division truncates
							// toward zero, so negative sums also round toward zero before
							// clamping.
							int x14  = ((x11 + x12 + x13)/100);

							// The clamp must come before the byte cast, because casting an int
							// outside 0 to 255 would wrap around instead of saturating.
							if(x14 < 0) {x14 = 0;}
							if(x14 > 255) {x14 = 255;}
							pixel.R = (byte)x14;
							pixel.G = (byte)x14;
							pixel.B = (byte)x14;
						}
					else
						{
						//R

							int x1  = Amount1 * pixel.R;
							int x2  = Amount2 * pixel.G;
							int x3  = Amount3 * pixel.B;
							// The largest magnitude is 200*255*3=153000, well inside int range, so
							// no sum can overflow.
							int x4  = ((x1 + x2 + x3)/100);

							if(x4 < 0) {x4 = 0;}
							if(x4 > 255) {x4 = 255;}
						//G

							int x5  = Amount4 * pixel.R;
							int x6  = Amount5 * pixel.G;
							int x7  = Amount6 * pixel.B;
							int x8  = ((x5 + x6 + x7)/100);

							if(x8 < 0) {x8 = 0;}
							if(x8 > 255) {x8 = 255;}
						//B
							int x9 = Amount7 * pixel.R;
							int x10  = Amount8 * pixel.G;
							int x11  = Amount9 * pixel.B;
							int x12  = ((x9 + x10 + x11)/100);

							if(x12 < 0) {x12 = 0;}
							if(x12 > 255) {x12 = 255;}

							// All three sums are computed before any channel is written, so the G
							// and B sums still read the original pixel.R rather than the new
							// value.
							pixel.R = (byte)x4;
							pixel.G = (byte)x8;
							pixel.B = (byte)x12;
						}

						// pixel was copied from src, so alpha passes through unchanged; only R, G
						// and B are replaced.
						dst[x, y] = pixel;

					}
					}
					}
		}
	}
}
