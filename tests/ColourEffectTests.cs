/*
 * Runs three colour effects through the host's start with Render on small images, passing settings
 * as "Name=value" strings, and compares output pixels with values worked out by hand. Settings a
 * test leaves out keep the effect's defaults, and the expected values rely on those defaults.
 */
using ChannelMixerjaEffect;
using MetallizejaEffect;
using MultiThresholdjaEffect;
using PaintDotNet;
using Xunit;
using static Tests.Start;

namespace Tests
{
    public class ChannelMixerjaTests
    {
        [Fact]
        public void Swapping_the_weights_swaps_red_and_blue()
        {
            // The expected pixel also needs the weights left at their defaults to keep green at
            // 100 and alpha at 128.
            Surface output = Render(typeof(ChannelMixerjaEffectPlugin), Image(4, 4, Rgba(200, 100, 50, 128)),
                "Amount1=0", "Amount3=100", "Amount7=100", "Amount9=0");
            Assert.Equal(Rgba(50, 100, 200, 128), output[2, 3]);
        }

        [Fact]
        public void Each_mix_is_clamped_to_0_and_255()
        {
            // Red 200 weighted at 200 reaches 400 and must stop at 255, while green 100 weighted
            // at -100 must stop at 0.
            Surface output = Render(typeof(ChannelMixerjaEffectPlugin), Image(2, 2, Rgba(200, 100, 50)),
                "Amount1=200", "Amount5=-100");
            Assert.Equal(Rgba(255, 0, 50), output[1, 1]);
        }

        [Fact]
        public void Monochrome_uses_only_the_first_three_weights()
        {
            // Amount5, Amount9 and Amount4 would change the result if monochrome used them; 14000
            // / 100 gives the 140 expected on every channel.
            Surface output = Render(typeof(ChannelMixerjaEffectPlugin), Image(2, 2, Rgba(200, 100, 50)),
                "Amount10=true", "Amount1=50", "Amount2=30", "Amount3=20", "Amount5=-200", "Amount9=200", "Amount4=77");
            // (200*50 + 100*30 + 50*20) / 100
            Assert.Equal(Rgba(140, 140, 140), output[0, 1]);
        }
    }

    public class MetallizejaTests
    {
        // Curve type 0 and start angle 0 turn a level v into (byte)(127 sin(pi v / 255 - pi / 2) + 127).
        // Pure red has the luma 299 * 255 / 1000 = 76, which the curve turns into 51.
        private static Surface Red(params string[] options)
        {
            // Amount2=0 goes in front of the caller's options, so every test below starts from it.
            string[] all = new string[options.Length + 1];
            all[0] = "Amount2=0";
            options.CopyTo(all, 1);
            return Render(typeof(MetallizejaEffectPlugin), Image(3, 3, Rgba(255, 0, 0)), all);
        }

        [Fact]
        public void Grayscale_puts_the_luma_through_the_curve()
        {
            Assert.Equal(Rgba(51, 51, 51), Red()[1, 1]);
        }

        /// <summary>
        /// 255 - 24.3 = 230.7 and the test expects 230, so the moved channel is cut down to an
        /// integer, not rounded.
        /// </summary>
        [Fact]
        public void Brightness_moves_every_channel_by_the_lumas_change()
        {
            // 76 becomes 51.7: each channel moves by -24.3, clamped at 0.
            Assert.Equal(Rgba(230, 0, 0), Red("Amount3=false", "Amount4=明るさ")[1, 1]);
        }

        [Fact]
        public void RGB_puts_each_channel_through_the_curve()
        {
            // The curve turns 255 into 127 sin(pi / 2) + 127 = 254 and 0 into 127 sin(-pi / 2) +
            // 127 = 0.
            Assert.Equal(Rgba(254, 0, 0), Red("Amount3=false", "Amount4=RGB")[1, 1]);
        }

        [Fact]
        public void The_third_choice_copies_the_pixel()
        {
            Assert.Equal(Rgba(255, 0, 0), Red("Amount3=false", "Amount4=Amount4Option3")[1, 1]);
        }
    }

    public class MultiThresholdjaTests
    {
        private static Surface Levels()
        {
            Surface s = Image(3, 1, Rgba(100, 100, 100));
            s[1, 0] = Rgba(150, 150, 150, 40);
            s[2, 0] = Rgba(200, 180, 160);
            return s;
        }

        [Fact]
        public void Without_multi_below_the_threshold_is_black_and_the_rest_white()
        {
            // Grey 150 equals the threshold and turns white, so only a level strictly below it
            // goes black; its alpha of 40 becomes 255.
            Surface output = Render(typeof(MultiThresholdjaEffectPlugin), Levels(), "Amount1=150", "Amount4=false");
            Assert.Equal(Rgba(0, 0, 0), output[0, 0]);
            Assert.Equal(Rgba(255, 255, 255), output[1, 0]);
            Assert.Equal(Rgba(255, 255, 255), output[2, 0]);
        }

        [Fact]
        public void With_multi_the_rest_keeps_its_colour_at_the_chosen_opacity()
        {
            // Amount4 is left at its default, which this test expects to be on; kept pixels take
            // alpha 77 whatever alpha they had, 40 or 255.
            Surface output = Render(typeof(MultiThresholdjaEffectPlugin), Levels(), "Amount1=150", "Amount2=77");
            Assert.Equal(Rgba(0, 0, 0), output[0, 0]);
            Assert.Equal(Rgba(150, 150, 150, 77), output[1, 0]);
            Assert.Equal(Rgba(200, 180, 160, 77), output[2, 0]);
        }

        [Fact]
        public void The_channel_choice_picks_the_level()
        {
            Surface input = Image(1, 1, Rgba(200, 10, 10));
            // Red 200 clears the threshold of 150 and gives white, while green 10 falls below it
            // and gives black.
            Assert.Equal(Rgba(255, 255, 255), Render(typeof(MultiThresholdjaEffectPlugin), input, "Amount1=150", "Amount4=false", "Amount3=R")[0, 0]);
            Assert.Equal(Rgba(0, 0, 0), Render(typeof(MultiThresholdjaEffectPlugin), input, "Amount1=150", "Amount4=false", "Amount3=G")[0, 0]);
        }
    }
}
