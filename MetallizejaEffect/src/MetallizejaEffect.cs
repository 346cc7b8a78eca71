/*
 * Paint.NET effect that runs pixel tones through a sine curve to give a banded, metallic look.
 * OnCreatePropertyCollection declares four settings, and OnCreateConfigUI labels them.
 * OnSetRenderInfo copies the chosen values into fields, and then OnRender sends each rectangle to
 * Render, which maps every source pixel into the destination. Amount1 shifts the phase of the
 * curve and Amount2 sets how many half-waves fit across 0–255. Amount3 (grayscale) takes priority
 * over the Amount4 mode. Only R, G and B change, so alpha is copied from the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace MetallizejaEffect
{
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return "plugin-author";
			}
		}

		public string Copyright
		{
			get
			{
				// The [0] index needs the assembly to carry an AssemblyCopyrightAttribute; if it
				// has none, this getter throws. DisplayName below works the same way with
				// AssemblyProductAttribute.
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

	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Metallizeja")]
	public class MetallizejaEffectPlugin : PropertyBasedEffect
	{
		public static string StaticName
		{
			get
			{
				return "金属化";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				// Loads an embedded resource named relative to this type's namespace, and builds a
				// new Bitmap on each call.
				return new Bitmap(typeof(MetallizejaEffectPlugin), "metal.png");
			}
		}

		public enum PropertyNames
		{
			Amount1,
			Amount2,
			Amount3,
			Amount4
		}

		public enum Amount4Options
		{
			Amount4Option1,
			Amount4Option2,
			Amount4Option3
		}

		/// <summary>
		/// These fields are overwritten from the config token in OnSetRenderInfo before any
		/// rendering, so Render reads only those copies.
		/// </summary>
		int Amount1, Amount2 = 2;
                bool Amount3 = true;
		byte Amount4 = 1;

		public MetallizejaEffectPlugin()
			: base(StaticName, StaticIcon, "Color", EffectFlags.Configurable)
		{
		}

		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();
			props.Add(new Int32Property(PropertyNames.Amount1, 0, 0, 360));
			// The 0–3 range matches the four divisors in Render: 255, 85, 51 and 42.5, which give
			// 1, 3, 5 and 6 half-waves across 0–255.
			props.Add(new Int32Property(PropertyNames.Amount2, 2, 0, 3));
			props.Add(new BooleanProperty(PropertyNames.Amount3, true));
                        props.Add(StaticListChoiceProperty.CreateForEnum<Amount4Options>(PropertyNames.Amount4, 0, false));
			return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = CreateDefaultConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "開始角度");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "カーブのタイプ");
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, string.Empty); 
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "グレースケール");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "");

			PropertyControlInfo Amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
			Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option1, "明るさ");
			Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option2, "RGB");
                        Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option3, "");

			return configUI;
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
			Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
			Amount3 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount3).Value;
			// The boxed enum value is cast to int and then to byte, so the options become 0, 1 and
			// 2 in declaration order.
			Amount4 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount4).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = "金属化 v1.2";
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			if (length == 0) return;
			// Processes only the slice rois[startIndex .. startIndex+length).
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		void Render(Surface dst, Surface src, Rectangle rect)
		{


			ColorBgra CurrentPixel;
			for (int j = rect.Top; j < rect.Bottom; j++)
			{
				for (int i = rect.Left; i < rect.Right; i++)
				{

					CurrentPixel = src[i, j];


					// Sets the divisor of the phase term. Only values 0–3 are handled, matching
					// the property range.
					double reichi = 0;
					if (Amount2 == 0) reichi = 255;
					if (Amount2 == 1) reichi = 85;
					if (Amount2 == 2) reichi = 51;
					if (Amount2 == 3) reichi = 42.5; 

					if (Amount3) //グレースケール
					{
						int yR = 299 * CurrentPixel.R;
						int yG = 587 * CurrentPixel.G;
						int yB = 114 * CurrentPixel.B;

						// Integer Rec.601 luma with weights 299/587/114 over 1000, so the result
						// stays within 0–255.
						int colorSum = (yR + yG + yB) / 1000;

						CurrentPixel.R = (byte)colorSum;
						CurrentPixel.G = (byte)colorSum;
						CurrentPixel.B = (byte)colorSum;
						                              
						// The phase is π·luma/divisor plus Amount1 converted from degrees, minus
						// π/2. For example, with Amount1=0 and divisor 255, luma 0 gives
						// sin(−π/2)=−1, which maps to 0, and luma 255 gives sin(π/2)=1, which maps
						// to 254.
						double fi = Math.PI / reichi * colorSum + Math.PI * Amount1 / 180 - Math.PI / 2;
						double x = System.Math.Sin(fi);

						// 127·x+127 maps the sine's −1..1 onto 0..254, so the byte cast never
						// overflows.
						CurrentPixel.R = (byte)(127 * x + 127);
						CurrentPixel.G = (byte)(127 * x + 127);
						CurrentPixel.B = (byte)(127 * x + 127);
					}

					// Runs only with grayscale off. If Amount4 is 2, none of the three branches
					// runs and the pixel is copied unchanged.
					if (Amount3 == false && Amount4 == 0) //明るさ
					{
						int yR = 299 * CurrentPixel.R;
						int yG = 587 * CurrentPixel.G;
						int yB = 114 * CurrentPixel.B;

						int colorSum = (yR + yG + yB) / 1000;

						double fi = Math.PI / reichi * colorSum + Math.PI * Amount1 / 180 - Math.PI / 2;
						double x = System.Math.Sin(fi);

						// Moves all three channels by the same amount the curve moves the luma,
						// which keeps the gaps between channels. For example, luma 124 mapped to
						// 254 gives plus=130, so R=200 becomes 330 and is clamped to 255 below.
						double plus = 127 * x + 127 - colorSum;

						yR = (int)(CurrentPixel.R + plus);
						yG = (int)(CurrentPixel.G + plus);
						yB = (int)(CurrentPixel.B + plus);
						//飽和
						if (yR > 255) yR = 255;
						if (yR < 0) yR = 0;
						if (yG > 255) yG = 255;
						if (yG < 0) yG = 0;
						if (yB > 255) yB = 255;
						if (yB < 0) yB = 0;

						CurrentPixel.R = (byte)yR;
						CurrentPixel.G = (byte)yG;
						CurrentPixel.B = (byte)yB;
					}

					// Sends each channel through the same curve on its own, so the channels can
					// land far apart and the colours shift.
					if (Amount3 == false && Amount4 == 1) //RGB
					{
						int yR = CurrentPixel.R;
						int yG = CurrentPixel.G;
						int yB = CurrentPixel.B;

						double fiR = Math.PI / reichi * yR + Math.PI * Amount1 / 180 - Math.PI / 2;
						double xR = System.Math.Sin(fiR);

						double fiG = Math.PI / reichi * yG + Math.PI * Amount1 / 180 - Math.PI / 2;
						double xG = System.Math.Sin(fiG);

						double fiB = Math.PI / reichi * yB + Math.PI * Amount1 / 180 - Math.PI / 2;
						double xB = System.Math.Sin(fiB);

						CurrentPixel.R = (byte)(127 * xR + 127);
						CurrentPixel.G = (byte)(127 * xG + 127);
						CurrentPixel.B = (byte)(127 * xB + 127);
					}

					// Writes the result to dst with the source alpha. src is only read, so
					// neighbouring pixels don't affect each other.
					dst[i, j] = CurrentPixel;
				}
			}
		}
	}
}
