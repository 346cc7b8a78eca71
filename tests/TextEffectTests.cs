/*
 * Renders the wave text and rotating text effects onto white images in a primary colour, each in a
 * SUI form and a plain form whose settings are numbered differently. The tests find the drawn
 * glyphs with Box and Near and check their bounding boxes against the centre, the line pitch and
 * the angle. The last test builds the SUI rotating effect's configuration UI directly, without the
 * start, to read the image under its centre picker.
 */
using System;
using System.Drawing;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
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
            // The plain form numbers pitch and amplitude Amount13 and Amount12, where the SUI form
            // uses Amount11 and Amount10; text, font and size 24 go under the same names in both
            // forms.
            string pitch = effect == typeof(WaveTextjaEffectPlugin) ? "Amount13" : "Amount11";
            string amplitude = effect == typeof(WaveTextjaEffectPlugin) ? "Amount12" : "Amount10";
            Surface output = Render(effect, Image(200, 100, Rgba(255, 255, 255)), "--primary", "FF0000",
                "Amount1=H", "Amount2=" + FontName, "Amount3=24", centre + "=-0.5,-0.5", pitch + "=0", amplitude + "=0");
            Rectangle glyph = Box(output, Near(255, 0, 0));
            Assert.False(glyph.IsEmpty);
            // Width / 2 is integer division, and the middle of the box may miss (50, 25) by up to
            // 6 pixels either way.
            Assert.InRange(glyph.Left + glyph.Width / 2, 44, 56);
            Assert.InRange(glyph.Top + glyph.Height / 2, 19, 31);
            Assert.True(glyph.Width < 30 && glyph.Height < 30);
        }

        // An x pitch of 0 is allowed; the wave then stays on the centre line, y = 50.
        [Fact]
        public void An_x_pitch_of_zero_keeps_the_text_on_the_centre_line()
        {
            Surface output = Render(typeof(WaveTextjaSUIEffectPlugin), Image(200, 100, Rgba(255, 255, 255)), "--primary", "FF0000",
                "Amount1=HHHH", "Amount2=" + FontName, "Amount9=0");
            Rectangle text = Box(output, Near(255, 0, 0));
            // Box's Bottom is one past the last row, so Top < 50 < Bottom means some glyph row
            // covers y 50, and a height under 30 leaves no room for a wave.
            Assert.True(text.Top < 50 && text.Bottom > 50 && text.Height < 30, text.ToString());
        }

        [Theory]
        [InlineData(typeof(WaveTextjaSUIEffectPlugin))]
        [InlineData(typeof(WaveTextjaEffectPlugin))]
        public void Empty_text_leaves_the_image_as_it_was(Type effect)
        {
            Surface input = Image(40, 20, Rgba(10, 200, 30));
            // At alpha 4, scaling 1, 2 and 3 by alpha gives 0, so Same catches a premultiplied
            // round trip that an untouched plain fill would hide; no text is passed, so the
            // default text must be empty.
            input[3, 4] = Rgba(1, 2, 3, 4);
            Same(input, Render(effect, input, "--primary", "FF0000", "Amount2=" + FontName));
        }
    }

    public class RotateTextTests
    {
        // The lines start at the centre of a 200x200 image, one pitch (size + space = 22) apart.
        private static Surface Lines(Type effect, int angle, params string[] more)
        {
            // The caller's options come first. The SUI form draws three lines and the plain form
            // four, each the single glyph H.
            if (effect == typeof(RotateTextjaSUIEffectPlugin))
                return Render(effect, Image(200, 200, Rgba(255, 255, 255)), more.Concat(new[] { "--primary", "0000FF", "Amount7=" + FontName,
                    "Amount1=H", "Amount3=H", "Amount5=H", "Amount8=12", "Amount9=10", "Amount13=" + angle }).ToArray());
            return Render(effect, Image(200, 200, Rgba(255, 255, 255)), more.Concat(new[] { "--primary", "0000FF", "Amount9=" + FontName,
                "Amount1=H", "Amount3=H", "Amount5=H", "Amount7=H", "Amount10=12", "Amount11=10", "Amount15=" + angle }).ToArray());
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
            // Upright, all the lines lie right of and below the centre (100, 100) and end by row
            // 166 for three lines or row 188 for four.
            Assert.True(all.Left >= 100 && all.Top >= 100 && all.Bottom <= 100 + lines * 22);

            Rectangle turned = Box(Lines(effect, 180), Near(0, 0, 255));
            Assert.False(turned.IsEmpty);
            // Turned by 180, they lie left of and above the centre, with one pixel of slack past
            // it.
            Assert.True(turned.Right <= 101 && turned.Bottom <= 101);
        }

        // The centre of the selection 60,40,120,100 is (120, 90); turned by 180 the lines lie
        // left of it and above it.
        [Theory]
        [InlineData(typeof(RotateTextjaSUIEffectPlugin))]
        [InlineData(typeof(RotateTextjaEffectPlugin))]
        public void The_lines_turn_about_the_centre_of_a_selection(Type effect)
        {
            Rectangle turned = Box(Lines(effect, 180, "--selection", "60,40,120,100"), Near(0, 0, 255));
            Assert.False(turned.IsEmpty);
            Assert.True(turned.Right <= 121 && turned.Bottom <= 91 && turned.Left >= 60 && turned.Top >= 40, turned.ToString());
        }

        [Fact]
        public void The_centre_picker_keeps_the_source_image_under_it()
        {
            Surface source = Image(30, 20, Rgba(255, 0, 0));
            PropertyBasedEffect effect = new RotateTextjaSUIEffectPlugin();
            effect.EnvironmentParameters = new EffectEnvironmentParameters(Rgba(0, 0, 0), Rgba(255, 255, 255), source, source.Bounds);
            // EnvironmentParameters is set first because the test expects the UI to take the
            // picker's image from the source it names.
            ControlInfo ui = effect.CreateConfigUI(effect.CreatePropertyCollection());
            ImageResource underlay = (ImageResource)ui.FindControlForPropertyName(RotateTextjaSUIEffectPlugin.PropertyNames.Amount12)
                .ControlProperties[ControlInfoPropertyNames.StaticImageUnderlay];
            // GetPixel(29, 19) is the source's bottom-right corner, so the underlay must be at
            // least 30x20 and red there; ToArgb compares only the colour, since Color equality
            // also compares names.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ((Bitmap)underlay.Image).GetPixel(29, 19).ToArgb());
        }
    }
}
