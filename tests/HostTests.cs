/*
 * Checks the host's start end to end. Settings outside a declared range, unparsable values,
 * unknown names, selections with no area and overlong text must each end with a non-zero exit and
 * no written file. Text drawn through the graphics must keep straight alpha, and every plugin
 * assembly must report its support information. Run is used where failure is expected, because
 * Render fails the test on any non-zero exit.
 */
using System;
using System.Reflection;
using ChannelMixerjaEffect;
using PaintDotNet;
using PaintDotNet.Effects;
using RotateTextjaSUIEffect;
using WaveTextjaSUIEffect;
using Xunit;
using static Tests.Start;

namespace Tests
{
    public class HostTests
    {
        // Each is refused with a non-zero exit, and nothing is written.
        [Theory]
        [InlineData(typeof(ChannelMixerjaEffectPlugin), "Amount1=201")]
        [InlineData(typeof(WaveTextjaSUIEffectPlugin), "Amount6=0,1.5")]
        [InlineData(typeof(ChannelMixerjaEffectPlugin), "Amount1=ten")]
        [InlineData(typeof(ChannelMixerjaEffectPlugin), "Amount11=5")]
        [InlineData(typeof(ChannelMixerjaEffectPlugin), "--selection", "1,1,0,1")]
        [InlineData(typeof(ChannelMixerjaEffectPlugin), "--selection", "2,0,5,5")]
        public void A_setting_outside_the_declared_range_or_unknown_or_a_selection_with_no_area_is_refused(Type effect, params string[] options)
        {
            // Amount1=201 lies just past the 200 that the channel mixer tests accept; "1,1,0,1"
            // has a width of 0; "2,0,5,5" starts at x 2, just past the edge of the 2-pixel-wide
            // image.
            Surface output;
            Assert.NotEqual(0, Run(effect, Image(2, 2, Rgba(1, 2, 3)), out output, options));
            Assert.Null(output);
        }

        // Drawn through RenderArgs.Graphics, red text on a transparent image leaves its partly
        // covered pixels red at their own alpha (not premultiplied), and the colour of a
        // transparent pixel that the text does not reach stays as it was.
        [Fact]
        public void Text_on_a_transparent_image_is_stored_with_straight_alpha()
        {
            // Amount3 and Amount5 are emptied so that only the line Hello is drawn, and Amount13=0
            // leaves it unturned.
            Surface output = Render(typeof(RotateTextjaSUIEffectPlugin), Image(120, 60, Rgba(10, 20, 30, 0)), "--primary", "FF0000",
                "Amount7=" + FontName, "Amount1=Hello", "Amount3=", "Amount5=", "Amount12=-0.9,-0.9", "Amount13=0");
            int edges = 0;
            for (int y = 0; y < output.Height; y++)
                for (int x = 0; x < output.Width; x++)
                    if (output[x, y].A > 0 && output[x, y].A < 255)
                    {
                        edges++;
                        // Were the colour scaled by alpha, a pixel at alpha 128 would read about
                        // 128 red; the test wants 255 at every alpha.
                        Assert.Equal(Rgba(255, 0, 0, output[x, y].A), output[x, y]);
                    }
            // At least one partly covered pixel must exist, so text drawn hard-edged, or not drawn
            // at all, fails.
            Assert.True(edges > 0);
            Assert.Equal(Rgba(10, 20, 30, 0), output[110, 50]);
        }

        [Fact]
        public void Text_over_its_maximum_length_is_refused()
        {
            Surface output;
            Assert.NotEqual(0, Run(typeof(WaveTextjaSUIEffectPlugin), Image(2, 2, Rgba(1, 2, 3)), out output, "Amount1=" + new string('a', 513)));
            Assert.Null(output);
        }

        [Theory]
        [InlineData("ChannelMixerjaEffect", "1.1")]
        [InlineData("WaveTextjaSUIEffect", "1.2")]
        [InlineData("RotateTextjaSUIEffect", "1.1")]
        [InlineData("WaveTextjaEffect", "1.2")]
        [InlineData("expansionEffect", "1.0")]
        [InlineData("MetallizejaEffect", "1.2")]
        [InlineData("MultiThresholdjaEffect", "1.1")]
        [InlineData("PerspectivejaEffect", "2.1")]
        [InlineData("RotateTextjaEffect", "1.1")]
        public void Each_plugin_tells_its_copyright_name_and_version(string assembly, string version)
        {
            Effect effect = Program.LoadEffect(Assembly.Load(assembly).Location);
            PluginSupportInfoAttribute attribute = effect.GetType().GetCustomAttribute<PluginSupportInfoAttribute>();
            // The attribute's Type is created with Activator, so it needs a public constructor
            // without arguments.
            IPluginSupportInfo info = (IPluginSupportInfo)Activator.CreateInstance(attribute.Type);
            Assert.StartsWith("Copyright © ", info.Copyright);
            Assert.Equal(assembly, info.DisplayName);
            Assert.Equal(new Version(version + ".0.0"), info.Version);
        }
    }
}
