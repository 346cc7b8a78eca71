// Stand-in for the Paint.NET host (not Paint.NET itself): its start, the part of the host program
// that loads one effect plug-in, sets its options, renders an image file and saves the result.
//   PaintDotNet.exe <effect.dll> <input.png> <output.png> [--primary RRGGBB[AA]]
//     [--secondary RRGGBB[AA]] [--selection x,y,w,h] [Name=Value ...]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet
{
	public static class Program
	{
		/// <summary>Rows per band: the host hands an effect its region in bands of this height.</summary>
		public const int BandHeight = 8;

		[STAThread]
		public static int Main(string[] args)
		{
			return Run(args, Console.Out);
		}

		/// <summary>Runs the start; 0 when the output was written. A refusal prints one line.</summary>
		public static int Run(string[] args, TextWriter output)
		{
			if (args.Length < 3)
			{
				Console.Error.WriteLine("usage: PaintDotNet.exe <effect.dll> <input.png> <output.png> [--primary RRGGBB[AA]] [--secondary RRGGBB[AA]] [--selection x,y,w,h] [Name=Value ...]");
				return 2;
			}
			try
			{
				Effect effect = LoadEffect(args[0]);
				PrintEffect(effect, output);
				ColorBgra primary = ColorBgra.FromBgr(0, 0, 0);
				ColorBgra secondary = ColorBgra.FromBgr(255, 255, 255);
				Rectangle? selection = null;
				List<string> settings = new List<string>();
				for (int i = 3; i < args.Length; i++)
				{
					if (args[i] == "--primary" && i + 1 < args.Length) primary = ParseColor(args[++i]);
					else if (args[i] == "--secondary" && i + 1 < args.Length) secondary = ParseColor(args[++i]);
					else if (args[i] == "--selection" && i + 1 < args.Length) selection = ParseRectangle(args[++i]);
					else if (args[i].Contains("=")) settings.Add(args[i]);
					else throw new FormatException("Unknown argument '" + args[i] + "'.");
				}
				using (Surface src = LoadSurface(args[1]))
				{
					Rectangle bounds = Rectangle.Intersect(selection ?? src.Bounds, src.Bounds);
					if (bounds.Width <= 0 || bounds.Height <= 0) throw new FormatException("The selection has no area inside the image.");
					effect.EnvironmentParameters = new EffectEnvironmentParameters(primary, secondary, src, bounds);
					EffectConfigToken token = Configure(effect, settings, output);
					if (token == null)
					{
						Console.Error.WriteLine("Cancelled: nothing written.");
						return 1;
					}
					using (Surface dst = Render(effect, token, src, bounds))
					{
						SaveSurface(dst, args[2]);
					}
				}
				output.WriteLine("Wrote " + args[2]);
				return 0;
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is KeyNotFoundException || e is IOException || e is BadImageFormatException)
			{
				Console.Error.WriteLine(e.Message.Split('\n')[0]);
				return 1;
			}
		}

		/// <summary>Loads the assembly and creates its one effect class, as the host does.</summary>
		public static Effect LoadEffect(string path)
		{
			Assembly assembly = Assembly.LoadFrom(path);
			Type[] effects = assembly.GetTypes().Where(t => typeof(Effect).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
			// Paint.NET loads every effect class it finds in an assembly; this stub refuses any
			// assembly that holds other than exactly one.
			if (effects.Length != 1) throw new ArgumentException(path + " holds " + effects.Length + " effect classes, not one.");
			return (Effect)Activator.CreateInstance(effects[0]);
		}

		private static void PrintEffect(Effect effect, TextWriter output)
		{
			Type type = effect.GetType();
			EffectCategoryAttribute category = type.GetCustomAttribute<EffectCategoryAttribute>();
			output.WriteLine("Effect:    " + effect.Name + " (" + type.FullName + ")");
			output.WriteLine("Submenu:   " + (effect.SubMenuName ?? "(none)"));
			output.WriteLine("Flags:     " + effect.EffectFlags);
			output.WriteLine("Category:  " + (category == null ? EffectCategory.Effect : category.Category));
			PluginSupportInfoAttribute support = type.GetCustomAttribute<PluginSupportInfoAttribute>();
			if (support == null) return;
			IPluginSupportInfo info = (IPluginSupportInfo)Activator.CreateInstance(support.Type);
			output.WriteLine("Plug-in:   " + support.DisplayName);
			output.WriteLine("  Author:    " + info.Author);
			output.WriteLine("  Copyright: " + info.Copyright);
			output.WriteLine("  Name:      " + info.DisplayName);
			output.WriteLine("  Version:   " + info.Version);
			output.WriteLine("  Website:   " + info.WebsiteUri);
		}

		/// <summary>
		/// Makes the token: for a property-based effect from its properties and the Name=Value
		/// settings, else from the effect's own dialog. Null when that dialog is cancelled.
		/// </summary>
		private static EffectConfigToken Configure(Effect effect, List<string> settings, TextWriter output)
		{
			PropertyBasedEffect propertyBased = effect as PropertyBasedEffect;
			if (propertyBased == null)
			{
				EffectConfigDialog dialog = effect.CreateConfigDialog();
				// Here an effect without its own dialog counts as cancelled, and the Configurable
				// flag is not checked; Paint.NET runs an effect without that flag with no dialog
				// at all.
				if (dialog == null) return null;
				using (dialog)
				{
					return dialog.ShowDialog() == DialogResult.OK ? dialog.EffectToken : null;
				}
			}
			PropertyCollection props = propertyBased.CreatePropertyCollection();
			ControlInfo configUI = null;
			if ((effect.EffectFlags & EffectFlags.Configurable) != 0)
			{
				configUI = propertyBased.CreateConfigUI(props);
				PrintDialog(configUI, propertyBased.CreateWindowProperties(), output);
			}
			foreach (string setting in settings)
			{
				int eq = setting.IndexOf('=');
				string name = setting.Substring(0, eq);
				Property property = props[name];
				object value;
				try
				{
					value = ParseValue(property, setting.Substring(eq + 1), configUI);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException)
				{
					throw new FormatException(name + ": " + e.Message);
				}
				property.Value = value;
			}
			return new PropertyBasedEffectConfigToken(props);
		}

		private static void PrintDialog(ControlInfo configUI, PropertyCollection window, TextWriter output)
		{
			object title = window[ControlInfoPropertyNames.WindowTitle].Value;
			object help = window[ControlInfoPropertyNames.WindowHelpContent].Value;
			output.WriteLine("Dialog:    " + title + ("" + help == "" ? "" : "  (help: " + help + ")"));
			foreach (PropertyControlInfo control in configUI.Controls)
			{
				Property p = control.Property;
				object label;
				if (!control.ControlProperties.TryGetValue(ControlInfoPropertyNames.DisplayName, out label) || "" + label == "")
					control.ControlProperties.TryGetValue(ControlInfoPropertyNames.Description, out label);
				string line = "  " + p.Name + "  \"" + label + "\"  [" + control.ControlType + "]  ";
				StaticListChoiceProperty list = p as StaticListChoiceProperty;
				if (list != null && list.ValueChoices.Length > 0 && list.ValueChoices[0] is FontFamily)
					line += list.ValueChoices.Length + " fonts, default " + control.GetValueDisplayName(p.DefaultValue);
				else if (list != null)
					line += "choices " + string.Join(" | ", list.ValueChoices.Select(v => v + "=\"" + control.GetValueDisplayName(v) + "\"")) + ", default " + p.DefaultValue;
				else
					line += "default " + Format(p.DefaultValue) + Range(p);
				output.WriteLine(line);
			}
		}

		private static string Range(Property p)
		{
			if (p is Int32Property) return "  (" + ((Int32Property)p).MinValue + " to " + ((Int32Property)p).MaxValue + ")";
			if (p is DoubleProperty) return "  (" + Format(((DoubleProperty)p).MinValue) + " to " + Format(((DoubleProperty)p).MaxValue) + ")";
			if (p is DoubleVectorProperty) return "  (" + Format(((DoubleVectorProperty)p).MinValues) + " to " + Format(((DoubleVectorProperty)p).MaxValues) + ")";
			if (p is StringProperty) return "  (at most " + ((StringProperty)p).MaxLength + " characters)";
			return "";
		}

		private static string Format(object value)
		{
			if (value is double) return ((double)value).ToString(CultureInfo.InvariantCulture);
			if (value is Pair<double, double>)
			{
				Pair<double, double> v = (Pair<double, double>)value;
				return Format(v.First) + "," + Format(v.Second);
			}
			return value is string ? "\"" + value + "\"" : "" + value;
		}

		/// <summary>Parses a setting by its property's type; the property itself checks the range.</summary>
		private static object ParseValue(Property property, string text, ControlInfo configUI)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (property is Int32Property) return int.Parse(text, NumberStyles.Integer, inv);
			if (property is DoubleProperty) return double.Parse(text, NumberStyles.Float, inv);
			if (property is BooleanProperty) return bool.Parse(text);
			if (property is StringProperty) return text;
			if (property is DoubleVectorProperty)
			{
				string[] xy = text.Split(',');
				if (xy.Length != 2) throw new FormatException(property.Name + " takes x,y.");
				return Pair.Create(double.Parse(xy[0], NumberStyles.Float, inv), double.Parse(xy[1], NumberStyles.Float, inv));
			}
			StaticListChoiceProperty list = (StaticListChoiceProperty)property;
			PropertyControlInfo control = configUI == null ? null : configUI.FindControlForPropertyName(property.Name);
			foreach (object choice in list.ValueChoices)
			{
				if ((control != null && control.GetValueDisplayName(choice) == text) || choice.ToString() == text
					|| (choice is FontFamily && ((FontFamily)choice).Name == text))
					return choice;
			}
			throw new FormatException("'" + text + "' is none of the choices of " + property.Name + ".");
		}

		/// <summary>
		/// Renders the selection's bounds into a copy of the source, band by band as the host
		/// hands an effect its region, committing what each call drew; the pixels outside keep the
		/// source, whatever the effect wrote there.
		/// </summary>
		public static Surface Render(Effect effect, EffectConfigToken token, Surface src, Rectangle bounds)
		{
			Surface dst = new Surface(src.Width, src.Height);
			for (int y = 0; y < src.Height; y++)
				for (int x = 0; x < src.Width; x++)
					dst[x, y] = src[x, y];
			RenderArgs dstArgs = new RenderArgs(dst);
			RenderArgs srcArgs = new RenderArgs(src);
			effect.SetRenderInfo(token, dstArgs, srcArgs);
			List<Rectangle> bands = new List<Rectangle>();
			for (int top = bounds.Top; top < bounds.Bottom; top += BandHeight)
				bands.Add(new Rectangle(bounds.Left, top, bounds.Width, Math.Min(BandHeight, bounds.Bottom - top)));
			Rectangle[] rois = bands.ToArray();
			// The bands are rendered one at a time, in order, on this one thread; Paint.NET
			// spreads an effect's rectangles over several threads unless the effect is flagged
			// SingleThreaded, so calls there can overlap and come in any order.
			for (int i = 0; i < rois.Length; i++)
			{
				effect.Render(token, dstArgs, srcArgs, rois, i, 1);
				// Paint.NET's RenderArgs.Graphics draws straight onto the surface; here a drawing
				// reaches dst only when it is committed, and only inside this band.
				dst.CommitDrawings(rois[i]);
			}
			for (int y = 0; y < src.Height; y++)
				for (int x = 0; x < src.Width; x++)
					if (!bounds.Contains(x, y)) dst[x, y] = src[x, y];
			return dst;
		}

		private static ColorBgra ParseColor(string hex)
		{
			if (hex.Length != 6 && hex.Length != 8) throw new FormatException("A colour is RRGGBB or RRGGBBAA, not '" + hex + "'.");
			uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			return ColorBgra.FromBgra((byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24), (byte)v);
		}

		private static Rectangle ParseRectangle(string text)
		{
			int[] v = text.Split(',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			if (v.Length != 4) throw new FormatException("A selection is x,y,w,h, not '" + text + "'.");
			return new Rectangle(v[0], v[1], v[2], v[3]);
		}

		public static Surface LoadSurface(string path)
		{
			if (!File.Exists(path)) throw new FileNotFoundException("No such image: " + path);
			using (Bitmap bitmap = new Bitmap(path))
			{
				Surface surface = new Surface(bitmap.Width, bitmap.Height);
				CopyPixels(bitmap, surface, true);
				return surface;
			}
		}

		public static void SaveSurface(Surface surface, string path)
		{
			using (Bitmap bitmap = new Bitmap(surface.Width, surface.Height, PixelFormat.Format32bppArgb))
			{
				CopyPixels(bitmap, surface, false);
				bitmap.Save(path, ImageFormat.Png);
			}
		}

		/// <summary>Copies between a bitmap's 32-bit ARGB pixels and the surface's BGRA ones.</summary>
		private static void CopyPixels(Bitmap bitmap, Surface surface, bool toSurface)
		{
			Rectangle all = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			BitmapData data = bitmap.LockBits(all, toSurface ? ImageLockMode.ReadOnly : ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				int[] row = new int[bitmap.Width];
				for (int y = 0; y < bitmap.Height; y++)
				{
					IntPtr line = data.Scan0 + y * data.Stride;
					if (toSurface)
					{
						Marshal.Copy(line, row, 0, row.Length);
						for (int x = 0; x < row.Length; x++)
							surface[x, y] = ColorBgra.FromInt32(row[x]);
					}
					else
					{
						for (int x = 0; x < row.Length; x++)
							row[x] = surface[x, y].ToInt32();
						Marshal.Copy(row, 0, line, row.Length);
					}
				}
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}
	}
}
