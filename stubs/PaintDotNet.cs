// Stand-in for the Paint.NET host (not Paint.NET itself): the base types of its API that the
// plug-ins call, written from their callers. Surfaces hold 32-bit BGRA pixels in unmanaged memory.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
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

		/// <summary>The pixel whose 32-bit BGRA value, read as a little-endian int, is bgra.</summary>
		internal static ColorBgra FromInt32(int bgra)
		{
			return FromBgra((byte)bgra, (byte)(bgra >> 8), (byte)(bgra >> 16), (byte)(bgra >> 24));
		}

		internal int ToInt32()
		{
			return B | (G << 8) | (R << 16) | (A << 24);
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
				return ColorBgra.FromInt32(Marshal.ReadInt32(scan0, Offset(x, y)));
			}
			set
			{
				Marshal.WriteInt32(scan0, Offset(x, y), value.ToInt32());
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
		/// A Bitmap over this surface's own memory in its straight-alpha format, for reading and
		/// showing the image, as the underlay of a centre picker. Drawing goes through
		/// RenderArgs.Graphics instead.
		/// </summary>
		public Bitmap CreateAliasedBitmap()
		{
			return new Bitmap(Width, Height, Stride, PixelFormat.Format32bppArgb, scan0);
		}

		/// <summary>A Graphics drawing on a premultiplied copy of the surface, until CommitDrawings.</summary>
		private sealed class Drawing
		{
			/// <summary>The premultiplied pixels the drawing started from.</summary>
			public int[] Kept;
			/// <summary>The bitmap's own pixels, drawn on.</summary>
			public int[] Pixels;
			public GCHandle Handle;
			public Bitmap Bitmap;
			public Graphics Graphics;
		}

		private readonly List<Drawing> drawings = new List<Drawing>();

		/// <summary>
		/// A Graphics for this surface. libgdiplus draws premultiplied, so it draws on a
		/// premultiplied copy of the pixels as they are now; CommitDrawings brings the result back.
		/// </summary>
		internal Graphics CreateGraphics()
		{
			Drawing d = new Drawing();
			d.Kept = new int[Width * Height];
			Marshal.Copy(scan0, d.Kept, 0, d.Kept.Length);
			for (int i = 0; i < d.Kept.Length; i++)
			{
				uint v = (uint)d.Kept[i], a = v >> 24;
				d.Kept[i] = (int)((a << 24) | Channel(v, 16, a, 255) | Channel(v, 8, a, 255) | Channel(v, 0, a, 255));
			}
			d.Pixels = (int[])d.Kept.Clone();
			d.Handle = GCHandle.Alloc(d.Pixels, GCHandleType.Pinned);
			d.Bitmap = new Bitmap(Width, Height, Stride, PixelFormat.Format32bppPArgb, d.Handle.AddrOfPinnedObject());
			d.Graphics = Graphics.FromImage(d.Bitmap);
			drawings.Add(d);
			return d.Graphics;
		}

		/// <summary>
		/// Writes into the surface, un-premultiplied, the pixels inside rect that a Graphics drawing
		/// changed, then lets the drawings go. Every other pixel keeps its exact value.
		/// </summary>
		internal void CommitDrawings(Rectangle rect)
		{
			foreach (Drawing d in drawings)
			{
				// Ending the drawing flushes it; the effect may have ended it already.
				d.Graphics.Dispose();
				for (int y = rect.Top; y < rect.Bottom; y++)
					for (int x = rect.Left; x < rect.Right; x++)
					{
						uint v = (uint)d.Pixels[y * Width + x], a = v >> 24;
						if (v == (uint)d.Kept[y * Width + x]) continue;
						uint straight = a == 0 ? 0 : (a << 24) | Channel(v, 16, 255, a) | Channel(v, 8, 255, a) | Channel(v, 0, 255, a);
						Marshal.WriteInt32(scan0, Offset(x, y), (int)straight);
					}
				d.Bitmap.Dispose();
				d.Handle.Free();
			}
			drawings.Clear();
		}

		/// <summary>The 8-bit channel of v at shift, times mul over div, rounded and at most 255.</summary>
		private static uint Channel(uint v, int shift, uint mul, uint div)
		{
			return Math.Min(255, (((v >> shift) & 255) * mul + div / 2) / div) << shift;
		}

		public void Dispose()
		{
			if (scan0 != IntPtr.Zero) Marshal.FreeHGlobal(scan0);
			scan0 = IntPtr.Zero;
		}
	}

	public sealed class RenderArgs : IDisposable
	{
		private Graphics graphics;

		public RenderArgs(Surface surface)
		{
			Surface = surface;
		}

		public Surface Surface { get; private set; }

		/// <summary>Draws on the surface; the host commits what is drawn after each Render call.</summary>
		public Graphics Graphics
		{
			get
			{
				if (graphics == null) graphics = Surface.CreateGraphics();
				return graphics;
			}
		}

		/// <summary>Ends the drawing; what it drew stays for the host to commit.</summary>
		public void Dispose()
		{
			if (graphics != null) graphics.Dispose();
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
	public sealed class ImageResource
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
	}
}
