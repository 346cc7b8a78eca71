/*
 * Converts an image to two tones by computing a 0–255 level per pixel, from weighted luminance or
 * one chosen color channel, and comparing it with the threshold Amount1.
 * OnCreatePropertyCollection defines the four settings and OnCreateConfigUI labels them.
 * OnSetRenderInfo copies the chosen values into the instance fields, which OnRender and Render
 * read for every rectangle, so those fields must be set before rendering starts. Pixels below the
 * threshold become opaque black. The others become opaque white or, when Amount4 is set, keep
 * their source color with the opacity given by Amount2.
 */
namespace MultiThresholdjaEffect
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using PaintDotNet;
    using PaintDotNet.Effects;
    using PaintDotNet.IndirectUI;
    using PaintDotNet.PropertySystem;

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "MultiThresholdja")]
    public class MultiThresholdjaEffectPlugin : PropertyBasedEffect
    {
		public enum PropertyNames
		{
			Amount1,
			Amount2,
			Amount3,
			Amount4
		}
		public enum Amount3Options
		{
			Amount3Option1,
			Amount3Option2,
			Amount3Option3,
			Amount3Option4
		}
	
        #region Variables
		private int Amount1 = 1;
		private int Amount2;
		/// <summary>
		/// Holds the ordinal of the chosen Amount3Options value: 0 selects luminance, and 1, 2 and
		/// 3 select R, G and B, matching the cases in Render.
		/// </summary>
		private byte Amount3;
		private bool Amount4 = true;
        #endregion

        #region Constructor

        public MultiThresholdjaEffectPlugin()
            : base(StaticName, StaticIcon, null, EffectFlags.Configurable)
        {
        }

        public static string StaticName
        {
            get { return "二階調化マルチ"; }
        }

        public static System.Drawing.Image StaticIcon
        {
            // Each read builds a new Bitmap from the embedded resource "multithreshold.png",
            // looked up under this type's namespace.
            get { return new Bitmap(typeof(MultiThresholdjaEffectPlugin), "multithreshold.png"); }
        }


        #endregion

        #region Methods
		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> list = new List<Property>();
			// The minimum of 1 lets a pixel with level 0 still reach the black branch, because
			// Render tests level < Amount1.
			list.Add(new Int32Property(PropertyNames.Amount1, 1, 1, 255));
			list.Add(new Int32Property(PropertyNames.Amount2, 0, 0, 255));
			list.Add(StaticListChoiceProperty.CreateForEnum<Amount3Options>(PropertyNames.Amount3, Amount3Options.Amount3Option1, false));
			list.Add(new BooleanProperty(PropertyNames.Amount4, true));
			return new PropertyCollection(list);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo controlInfo = CreateDefaultConfigUI(props);
			
			controlInfo.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "境界のしきい値");
			controlInfo.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "不透明度");
			controlInfo.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "チャンネル");
			
			PropertyControlInfo amount3Control = controlInfo.FindControlForPropertyName(PropertyNames.Amount3);
			amount3Control.SetValueDisplayName(Amount3Options.Amount3Option1, "明るさ");
			amount3Control.SetValueDisplayName(Amount3Options.Amount3Option2, "R");
			amount3Control.SetValueDisplayName(Amount3Options.Amount3Option3, "G");
			amount3Control.SetValueDisplayName(Amount3Options.Amount3Option4, "B");

			controlInfo.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
			controlInfo.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "マルチ機能");
			return controlInfo;
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
			Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
			// The choice value is the enum member, and casting it through int gives its ordinal
			// 0–3, which fits in a byte.
			Amount3 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3).Value;
			Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			props[ControlInfoPropertyNames.WindowTitle].Value = "二階調化マルチ v1.1";
			base.OnCustomizeConfigUIWindowProperties(props);
		}

	    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
	    {
			if (length == 0)
			{
				return;
			}
			// Only the rectangles from startIndex to startIndex + length - 1 are drawn, so each
			// call renders just its own slice of rois.
			for (int i = startIndex; i < startIndex + length; i++)
			{
				Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
			}
	    }

		private void Render(Surface dst, Surface src, Rectangle rect)
		{
			ColorBgra colorBgra;
			int level = 0;
			for (int i = rect.Top; i < rect.Bottom; i++)
			{
				for (int j = rect.Left; j < rect.Right; j++)
				{
					colorBgra = src[j, i];
					// Forcing alpha to 255 makes the black and white results opaque whatever the
					// source alpha is. The Amount4 branch replaces this alpha.
					colorBgra.A = 255;
					
					switch(Amount3)
					{
						case 0:
							// The weights 299, 587 and 114 sum to 1000, so the integer division
							// keeps level within 0–255. For example, R=255, G=0, B=0 gives 76245 /
							// 1000 = 76.
							int yR = 299 * colorBgra.R;
							int yG = 587 * colorBgra.G;
							int yB = 114 * colorBgra.B;
							level = (yR + yG + yB) / 1000;
							break;
						case 1:
							colorBgra.G = colorBgra.R;
							colorBgra.B = colorBgra.R;
							level = colorBgra.R;
							break;
						case 2:
							colorBgra.R = colorBgra.G;
							colorBgra.B = colorBgra.G;
							level = colorBgra.G;
							break;
						case 3:
							colorBgra.R = colorBgra.B;
							colorBgra.G = colorBgra.B;
							level = colorBgra.B;
							break;
					}
					
					if(level < Amount1)
					{
						colorBgra.R = 0;
						colorBgra.G = 0;
						colorBgra.B = 0;
					}

					// This test and the next both use level >= Amount1 and differ only in Amount4,
					// so exactly one of the three branches applies to each pixel.
					if(level >= Amount1 && !Amount4)
					{
						colorBgra.R = 255;
						colorBgra.G = 255;
						colorBgra.B = 255;
					}

					if(level >= Amount1 && Amount4)
					{
						// Rereads the source pixel so its original color is kept instead of the
						// luminance or channel result, and replaces its alpha with Amount2. At the
						// default Amount2 of 0 these pixels become fully transparent, while pixels
						// below the threshold stay opaque black.
						colorBgra = src[j, i];
						colorBgra.A = (byte)Amount2;
					}

					dst[j, i] = colorBgra;
				}
			}
		}
        #endregion
    }
}
