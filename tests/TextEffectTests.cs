using System;
using System.Drawing;
using PaintDotNet;
using RotateTextjaEffect;
using RotateTextjaSUIEffect;
using WaveTextjaEffect;
using WaveTextjaSUIEffect;
using Xunit;
using static Tests.Start;

namespace Tests
{
    public class WaveTextTests
    {
        // One glyph with no pitch or amplitude sits centred on the chosen centre: -0.5,-0.5 is
        // (50, 25) of a 200x100 image.
        [Theory]
        [InlineData(typeof(WaveTextjaSUIEffectPlugin), "Amount6")]
        [InlineData(typeof(WaveTextjaEffectPlugin), "Amount8")]
        public void Text_is_drawn_in_the_primary_colour_at_the_centre(Type effect, string centre)
        {
            string pitch = effect == typeof(WaveTextjaEffectPlugin) ? "Amount13" : "Amount11";
            string amplitude = effect == typeof(WaveTextjaEffectPlugin) ? "Amount12" : "Amount10";
            Surface output = Render(effect, Image(200, 100, Rgba(255, 255, 255)), "--primary", "FF0000",
                "Amount1=H", "Amount2=" + FontName, "Amount3=24", centre + "=-0.5,-0.5", pitch + "=0", amplitude + "=0");
            Rectangle glyph = Box(output, Near(255, 0, 0));
            Assert.False(glyph.IsEmpty);
            Assert.InRange(glyph.Left + glyph.Width / 2, 44, 56);
            Assert.InRange(glyph.Top + glyph.Height / 2, 19, 31);
            Assert.True(glyph.Width < 30 && glyph.Height < 30);
        }

        [Theory]
        [InlineData(typeof(WaveTextjaSUIEffectPlugin))]
        [InlineData(typeof(WaveTextjaEffectPlugin))]
        public void Empty_text_leaves_the_image_as_it_was(Type effect)
        {
            Surface input = Image(40, 20, Rgba(10, 200, 30));
            input[3, 4] = Rgba(1, 2, 3, 4);
            Same(input, Render(effect, input, "--primary", "FF0000", "Amount2=" + FontName));
        }
    }

    public class RotateTextTests
    {
        // The lines start at the centre of a 200x200 image, one pitch (size + space = 22) apart.
        private static Surface Lines(Type effect, int angle)
        {
            if (effect == typeof(RotateTextjaSUIEffectPlugin))
                return Render(effect, Image(200, 200, Rgba(255, 255, 255)), "--primary", "0000FF", "Amount7=" + FontName,
                    "Amount1=H", "Amount3=H", "Amount5=H", "Amount8=12", "Amount9=10", "Amount13=" + angle);
            return Render(effect, Image(200, 200, Rgba(255, 255, 255)), "--primary", "0000FF", "Amount9=" + FontName,
                "Amount1=H", "Amount3=H", "Amount5=H", "Amount7=H", "Amount10=12", "Amount11=10", "Amount15=" + angle);
        }

        [Theory]
        [InlineData(typeof(RotateTextjaSUIEffectPlugin), 3)]
        [InlineData(typeof(RotateTextjaEffectPlugin), 4)]
        public void Each_line_is_drawn_and_the_angle_turns_them(Type effect, int lines)
        {
            Surface upright = Lines(effect, 0);
            for (int n = 0; n < lines; n++)
            {
                Surface band = Image(200, 22, Rgba(0, 0, 0, 0));
                for (int y = 0; y < 22; y++)
                    for (int x = 0; x < 200; x++)
                        band[x, y] = upright[x, 100 + n * 22 + y];
                Assert.False(Box(band, Near(0, 0, 255)).IsEmpty, "line " + (n + 1));
            }
            Rectangle all = Box(upright, Near(0, 0, 255));
            Assert.True(all.Left >= 100 && all.Top >= 100 && all.Bottom <= 100 + lines * 22);

            Rectangle turned = Box(Lines(effect, 180), Near(0, 0, 255));
            Assert.False(turned.IsEmpty);
            Assert.True(turned.Right <= 101 && turned.Bottom <= 101);
        }
    }
}
