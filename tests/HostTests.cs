using System;
using System.Reflection;
using ChannelMixerjaEffect;
using PaintDotNet;
using PaintDotNet.Effects;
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
        public void A_setting_outside_the_declared_range_or_unknown_is_refused(Type effect, string setting)
        {
            Surface output;
            Assert.NotEqual(0, Run(effect, Image(2, 2, Rgba(1, 2, 3)), out output, setting));
            Assert.Null(output);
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
            IPluginSupportInfo info = (IPluginSupportInfo)Activator.CreateInstance(attribute.Type);
            Assert.StartsWith("Copyright © ", info.Copyright);
            Assert.Equal(assembly, info.DisplayName);
            Assert.Equal(new Version(version + ".0.0"), info.Version);
        }
    }
}
