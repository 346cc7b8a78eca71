using System;
using System.Drawing;
using System.IO;
using System.Linq;
using PaintDotNet;
using Xunit;

// Windows Forms under Mono wants one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs the stand-in host's start on an image made here, as a user runs it.</summary>
    internal static class Start
    {
        /// <summary>Debian's fonts-liberation: the "Arial" of this machine.</summary>
        public const string FontName = "Liberation Sans";

        public static ColorBgra Rgba(byte r, byte g, byte b, byte a = 255)
        {
            return ColorBgra.FromBgra(b, g, r, a);
        }

        public static Surface Image(int width, int height, ColorBgra fill)
        {
            Surface s = new Surface(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    s[x, y] = fill;
            return s;
        }

        /// <summary>The start's exit code, and the image it wrote or null.</summary>
        public static int Run(Type effect, Surface input, out Surface output, params string[] options)
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdn-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string inPath = Path.Combine(dir, "in.png");
                string outPath = Path.Combine(dir, "out.png");
                Program.SaveSurface(input, inPath);
                string[] args = new[] { effect.Assembly.Location, inPath, outPath }.Concat(options).ToArray();
                int code = Program.Run(args, TextWriter.Null);
                output = File.Exists(outPath) ? Program.LoadSurface(outPath) : null;
                return code;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>The image the start wrote; fails unless it succeeded.</summary>
        public static Surface Render(Type effect, Surface input, params string[] options)
        {
            Surface output;
            Assert.Equal(0, Run(effect, input, out output, options));
            return output;
        }

        /// <summary>The bounding box of the pixels that match; empty where none does.</summary>
        public static Rectangle Box(Surface s, Func<ColorBgra, bool> match)
        {
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 0; y < s.Height; y++)
                for (int x = 0; x < s.Width; x++)
                    if (match(s[x, y]))
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        /// <summary>An opaque pixel close to the colour: the body of a glyph drawn in it.</summary>
        public static Func<ColorBgra, bool> Near(byte r, byte g, byte b)
        {
            return c => c.A > 200 && Math.Abs(c.R - r) < 60 && Math.Abs(c.G - g) < 60 && Math.Abs(c.B - b) < 60;
        }

        public static void Same(Surface expected, Surface actual)
        {
            for (int y = 0; y < expected.Height; y++)
                for (int x = 0; x < expected.Width; x++)
                    Assert.Equal(expected[x, y], actual[x, y]);
        }
    }
}
