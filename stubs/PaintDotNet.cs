// Stand-in for the Paint.NET host (not Paint.NET itself): the base types of its API that the
// plug-ins call, written from their callers. Surfaces hold 32-bit BGRA pixels in unmanaged memory.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace PaintDotNet
{
	public interface IPluginSupportInfo
	{
		string Author { get; }
		string Copyright { get; }
		string DisplayName { get; }
		Version Version { get; }
		Uri WebsiteUri { get; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PluginSupportInfoAttribute : Attribute
	{
		public PluginSupportInfoAttribute(Type type)
		{
			Type = type;
		}

		/// <summary>The class that implements IPluginSupportInfo for the plug-in.</summary>
		public Type Type { get; private set; }

		public string DisplayName { get; set; }
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ColorBgra
	{
		public byte B;
		public byte G;
		public byte R;
		public byte A;

		public static ColorBgra FromBgra(byte b, byte g, byte r, byte a)
		{
			ColorBgra c;
			c.B = b;
			c.G = g;
			c.R = r;
			c.A = a;
			return c;
		}

		public static ColorBgra FromBgr(byte b, byte g, byte r)
		{
			return FromBgra(b, g, r, 255);
		}

		public static implicit operator Color(ColorBgra c)
		{
			return Color.FromArgb(c.A, c.R, c.G, c.B);
		}

		public override string ToString()
		{
			return string.Format("B={0} G={1} R={2} A={3}", B, G, R, A);
		}
	}

	/// <summary>A width x height grid of BGRA pixels, rows of Stride bytes from Scan0.</summary>
	public sealed class Surface : IDisposable
	{
		private IntPtr scan0;

		public Surface(int width, int height)
		{
			if (width <= 0 || height <= 0) throw new ArgumentOutOfRangeException("width/height", "A surface needs a positive size.");
			Width = width;
			Height = height;
			Stride = width * 4;
			scan0 = Marshal.AllocHGlobal(Stride * height);
			for (int i = 0; i < Stride * height; i += 4) Marshal.WriteInt32(scan0, i, 0);
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public int Stride { get; private set; }
		public Rectangle Bounds { get { return new Rectangle(0, 0, Width, Height); } }

		public ColorBgra this[int x, int y]
		{
			get
			{
				uint v = (uint)Marshal.ReadInt32(scan0, Offset(x, y));
				return ColorBgra.FromBgra((byte)v, (byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24));
			}
			set
			{
				Marshal.WriteInt32(scan0, Offset(x, y), value.B | (value.G << 8) | (value.R << 16) | (value.A << 24));
			}
		}

		private int Offset(int x, int y)
		{
			if (scan0 == IntPtr.Zero) throw new ObjectDisposedException("Surface");
			if (x < 0 || y < 0 || x >= Width || y >= Height)
				throw new ArgumentOutOfRangeException("x,y", string.Format("({0}, {1}) is outside the {2}x{3} surface.", x, y, Width, Height));
			return y * Stride + x * 4;
		}

		/// <summary>
		/// A Bitmap over this surface's own memory, so what is drawn on it lands in the surface.
		/// Under Mono's libgdiplus only the premultiplied format passes drawing through to the
		/// memory, so the alpha of partly covered pixels is written premultiplied.
		/// </summary>
		public Bitmap CreateAliasedBitmap()
		{
			return new Bitmap(Width, Height, Stride, PixelFormat.Format32bppPArgb, scan0);
		}

		public void Dispose()
		{
			if (scan0 != IntPtr.Zero) Marshal.FreeHGlobal(scan0);
			scan0 = IntPtr.Zero;
		}
	}

	public sealed class RenderArgs
	{
		private Graphics graphics;

		public RenderArgs(Surface surface)
		{
			Surface = surface;
		}

		public Surface Surface { get; private set; }

		/// <summary>Draws into the surface's memory through an aliased bitmap.</summary>
		public Graphics Graphics
		{
			get
			{
				if (graphics == null) graphics = Graphics.FromImage(Surface.CreateAliasedBitmap());
				return graphics;
			}
		}
	}

	/// <summary>The selection; this stand-in's selections are rectangles.</summary>
	public sealed class PdnRegion
	{
		private readonly Rectangle bounds;

		public PdnRegion(Rectangle bounds)
		{
			this.bounds = bounds;
		}

		public Rectangle GetBoundsInt()
		{
			return bounds;
		}
	}

	public struct Pair<T, U>
	{
		public Pair(T first, U second)
			: this()
		{
			First = first;
			Second = second;
		}

		public T First { get; private set; }
		public U Second { get; private set; }

		public override string ToString()
		{
			return First + ", " + Second;
		}
	}

	public static class Pair
	{
		public static Pair<T, U> Create<T, U>(T first, U second)
		{
			return new Pair<T, U>(first, second);
		}
	}

	/// <summary>An image handed to a dialog control, such as the underlay of a centre picker.</summary>
	public sealed class ImageResource : IDisposable
	{
		private ImageResource(Image image)
		{
			Image = image;
		}

		public Image Image { get; private set; }

		public static ImageResource FromImage(Image image)
		{
			return new ImageResource(image);
		}

		public void Dispose()
		{
			Image = null;
		}
	}
}
