/*
 * Renders the expansion and perspective effects on made-up images and checks alpha and colour at
 * chosen pixels and rows. Expansion must grow opaque pixels by one pixel inside the selection.
 * Perspective must leave the image unchanged at its defaults and narrow an edge with transparent
 * pixels.
 */
using System.Drawing;
using expansionEffect;
using PaintDotNet;
using PerspectivejaEffect;
using Xunit;
using static Tests.Start;

namespace Tests
{
    public class ExpansionTests
    {
        [Fact]
        public void An_opaque_pixel_grows_into_a_3x3_block_and_a_translucent_one_does_not_spread()
        {
            Surface input = Image(20, 20, Rgba(0, 0, 0, 0));
            input[5, 5] = Rgba(255, 0, 0);
            input[14, 14] = Rgba(0, 255, 0, 128);
            Surface output = Render(typeof(expansionEffectPlugin), input);
            // The 5x5 window around (5, 5) checks both that the 3x3 block is opaque and that the
            // ring around it stays transparent, so the growth is exactly one pixel.
            for (int y = 3; y <= 7; y++)
                for (int x = 3; x <= 7; x++)
                    Assert.Equal(x >= 4 && x <= 6 && y >= 4 && y <= 6 ? 255 : 0, (int)output[x, y].A);
            Assert.Equal(Rgba(255, 0, 0), output[4, 6]);
            // The half-transparent pixel keeps its colour and alpha, and neither its side
            // neighbour nor its diagonal neighbour becomes visible.
            Assert.Equal(Rgba(0, 255, 0, 128), output[14, 14]);
            Assert.Equal(0, output[13, 14].A);
            Assert.Equal(0, output[15, 15].A);
        }

        // In the selection x 3-12, y 4-12, a pixel of its left column grows right, up and down,
        // not past its left edge; in a one-column selection, nothing outside the column changes.
        [Fact]
        public void An_opaque_pixel_in_the_selections_left_column_grows_inside_the_selection_only()
        {
            Surface input = Image(16, 16, Rgba(0, 0, 0, 0));
            input[3, 8] = Rgba(255, 0, 0);
            Surface output = Render(typeof(expansionEffectPlugin), input, "--selection", "3,4,10,9");
            // Rectangle(3, 7, 2, 3) covers x 3-4 and y 7-9: the pixel at (3, 8) grows one pixel to
            // the right, one up and one down.
            Assert.Equal(new Rectangle(3, 7, 2, 3), Box(output, c => c.A == 255));
            Assert.Equal(Rgba(255, 0, 0), output[3, 7]);
            // Width 1 leaves only x 3, so the box shrinks to a single column.
            output = Render(typeof(expansionEffectPlugin), input, "--selection", "3,4,1,9");
            Assert.Equal(new Rectangle(3, 7, 1, 3), Box(output, c => c.A == 255));
        }
    }

    public class PerspectivejaTests
    {
        private static Surface Gradient()
        {
            // x * 6 reaches at most 234 and y * 8 at most 232, so the byte casts never wrap and no
            // two pixels share a colour.
            Surface s = Image(40, 30, Rgba(0, 0, 0));
            for (int y = 0; y < 30; y++)
                for (int x = 0; x < 40; x++)
                    s[x, y] = Rgba((byte)(x * 6), (byte)(y * 8), 77);
            return s;
        }

        private static int Opaque(Surface s, int row)
        {
            int n = 0;
            for (int x = 0; x < s.Width; x++)
                if (s[x, row].A > 0) n++;
            return n;
        }

        [Theory]
        [InlineData("Amount6=true")]
        [InlineData("Amount6=false")]
        public void Ratios_of_1_leave_the_image_unchanged(string quality)
        {
            Surface input = Gradient();
            // No ratio is given, so this relies on the defaults being 1; Same compares every pixel
            // exactly.
            Same(input, Render(typeof(PerspectivejaEffectPlugin), input, quality));
        }

        // Ratio 1 at 0.5 in the vertical perspective mode halves the top edge: its outer quarters
        // come out transparent while the bottom keeps nearly its full width.
        [Theory]
        [InlineData("Amount6=true")]
        [InlineData("Amount6=false")]
        public void A_ratio_below_1_narrows_its_edge_with_transparent_pixels_outside(string quality)
        {
            Surface output = Render(typeof(PerspectivejaEffectPlugin), Gradient(), quality, "Amount1=0.5", "Amount4=遠近／垂直方向の変形");
            Assert.Equal(0, output[0, 2].A);
            Assert.Equal(0, output[39, 2].A);
            Assert.Equal(255, output[20, 2].A);
            // Half of 40 is 20; rows 2 and 28 lie near the edges but not on them, so the counts
            // allow a few pixels either way.
            Assert.InRange(Opaque(output, 2), 18, 24);
            Assert.InRange(Opaque(output, 28), 34, 40);
        }
    }
}
