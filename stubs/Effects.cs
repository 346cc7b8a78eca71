// Stand-in for the Paint.NET host (not Paint.NET itself): the effect base classes and what the
// host hands an effect, written from the plug-ins' calls.
using System;
using System.Drawing;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
	/// <summary>
	/// Only None and Configurable here; Paint.NET's EffectFlags has more members, such as
	/// SingleThreaded.
	/// </summary>
	[Flags]
	public enum EffectFlags
	{
		None = 0,
		Configurable = 1
	}

	/// <summary>
	/// Paint.NET's EffectCategory also has DoNotDisplay, which this stub lacks.
	/// </summary>
	public enum EffectCategory
	{
		Effect,
		Adjustment
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class EffectCategoryAttribute : Attribute
	{
		public EffectCategoryAttribute(EffectCategory category)
		{
			Category = category;
		}

		public EffectCategory Category { get; private set; }
	}

	/// <summary>
	/// Only Distort here; Paint.NET's SubmenuNames names more submenus, such as Blurs, Noise and
	/// Render.
	/// </summary>
	public static class SubmenuNames
	{
		public const string Distort = "Distort";
	}

	/// <summary>What the host tells an effect about the image and the user's choices.</summary>
	public sealed class EffectEnvironmentParameters
	{
		private readonly Rectangle selection;

		public EffectEnvironmentParameters(ColorBgra primaryColor, ColorBgra secondaryColor, Surface sourceSurface, Rectangle selection)
		{
			PrimaryColor = primaryColor;
			SecondaryColor = secondaryColor;
			SourceSurface = sourceSurface;
			this.selection = selection;
		}

		public ColorBgra PrimaryColor { get; private set; }
		public ColorBgra SecondaryColor { get; private set; }
		public Surface SourceSurface { get; private set; }

		/// <summary>The selection, clipped to the given rectangle.</summary>
		public PdnRegion GetSelection(Rectangle boundingRect)
		{
			return new PdnRegion(Rectangle.Intersect(selection, boundingRect));
		}
	}

	public abstract class EffectConfigToken : ICloneable
	{
		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}

	public class PropertyBasedEffectConfigToken : EffectConfigToken
	{
		public PropertyBasedEffectConfigToken(PropertyCollection props)
		{
			Properties = props;
		}

		public PropertyCollection Properties { get; private set; }

		public Property GetProperty(object propertyName)
		{
			return Properties[propertyName];
		}

		public T GetProperty<T>(object propertyName) where T : Property
		{
			return (T)Properties[propertyName];
		}
	}

	public abstract class Effect
	{
		protected Effect(string name, Image image, string subMenuName, EffectFlags flags)
		{
			Name = name;
			Image = image;
			SubMenuName = subMenuName;
			EffectFlags = flags;
		}

		public string Name { get; private set; }
		public Image Image { get; private set; }
		public string SubMenuName { get; private set; }
		public EffectFlags EffectFlags { get; private set; }
		public EffectEnvironmentParameters EnvironmentParameters { get; set; }

		/// <summary>The effect's own settings dialog, or null where the host builds it.</summary>
		public virtual EffectConfigDialog CreateConfigDialog()
		{
			return null;
		}

		/// <summary>Called once with the token before the rectangles are rendered.</summary>
		public virtual void SetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
		{
		}

		/// <summary>Renders rois[startIndex] to rois[startIndex + length - 1].</summary>
		public abstract void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length);
	}

	public abstract class PropertyBasedEffect : Effect
	{
		protected PropertyBasedEffect(string name, Image image, string subMenuName, EffectFlags flags)
			: base(name, image, subMenuName, flags)
		{
		}

		protected RenderArgs DstArgs { get; private set; }
		protected RenderArgs SrcArgs { get; private set; }

		public PropertyCollection CreatePropertyCollection()
		{
			return OnCreatePropertyCollection();
		}

		public ControlInfo CreateConfigUI(PropertyCollection props)
		{
			return OnCreateConfigUI(props);
		}

		/// <summary>The dialog window's own properties, WindowTitle and WindowHelpContent.</summary>
		public PropertyCollection CreateWindowProperties()
		{
			PropertyCollection props = new PropertyCollection(new Property[] {
				new StringProperty(ControlInfoPropertyNames.WindowTitle, Name, 1024),
				new StringProperty(ControlInfoPropertyNames.WindowHelpContent, "", 65536) });
			OnCustomizeConfigUIWindowProperties(props);
			return props;
		}

		protected abstract PropertyCollection OnCreatePropertyCollection();

		protected virtual ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			return CreateDefaultConfigUI(props);
		}

		protected static ControlInfo CreateDefaultConfigUI(PropertyCollection props)
		{
			return new ControlInfo(props);
		}

		protected virtual void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
		}

		public sealed override void SetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			OnSetRenderInfo((PropertyBasedEffectConfigToken)parameters, dstArgs, srcArgs);
		}

		protected virtual void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			DstArgs = dstArgs;
			SrcArgs = srcArgs;
		}

		public sealed override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
		{
			OnRender(rois, startIndex, length);
		}

		protected abstract void OnRender(Rectangle[] rois, int startIndex, int length);
	}
}
