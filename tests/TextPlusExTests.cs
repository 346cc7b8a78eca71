/*
 * Tests the text effect plugin in three ways. Rendering tests build a config token directly,
 * render it onto a generated image with Program.Render, and locate the near-red text either by
 * bounding box or by where runs of inked rows or columns start. Dialog tests show
 * EffectPluginConfigDialog and check that its controls mirror a token and return it. Two tests
 * drive the whole start through Run while an Application.Idle handler plays the user. Each Idle
 * handler is removed in a finally block so that it cannot answer windows opened by a later test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using TextPlusEx;
using Xunit;
using static Tests.Start;

namespace Tests
{
    public class TextPlusExTests
    {
        // The token as the dialog gives it after OK, rendered the way the start renders it.
        private static Surface Render(EffectPluginConfigToken token, Surface input)
        {
            // The effect gets environment parameters, two colours and the input with its bounds,
            // before Program.Render is called with the same bounds as the area to render.
            Effect effect = new TextPlusExEffectPlugin();
            effect.EnvironmentParameters = new EffectEnvironmentParameters(Rgba(0, 0, 0), Rgba(255, 255, 255), input, input.Bounds);
            return Program.Render(effect, token, input, input.Bounds);
        }

        /// <summary>
        /// Fields left unset keep the token's defaults. Canvas_clear_leaves_only_the_text relies on
        /// those defaults clearing the canvas, because it uses this token unchanged and expects
        /// transparency.
        /// </summary>
        private static EffectPluginConfigToken Red(string text)
        {
            return new EffectPluginConfigToken { tptext = text, font = FontName, colorR = 255, position = true, positionX = 10, positionY = 10 };
        }

        /// <summary>
        /// Renders on a 240 by 160 white image and boxes the near-red pixels, so the box is empty
        /// when no glyph was drawn.
        /// </summary>
        private static Rectangle Glyphs(EffectPluginConfigToken token)
        {
            return Box(Render(token, Image(240, 160, Rgba(255, 255, 255))), Near(255, 0, 0));
        }

        // The left edges of the runs of columns that hold the colour.
        private static int[] Runs(Surface s, bool rows)
        {
            // inked(i) asks whether line i holds any near-red pixel. With rows true, i is a y and
            // j runs across the width, so pixels are read as s[j, i]; otherwise i is an x and j
            // runs down the height.
            Func<int, bool> inked = i => Enumerable.Range(0, rows ? s.Width : s.Height)
                .Any(j => Near(255, 0, 0)(rows ? s[j, i] : s[i, j]));
            // A line starts a run when it is inked and the line before it is not; the i == 0 test
            // stops the check from reading line -1. Columns inked from 12 to 18 and from 52 to 58
            // give [12, 52].
            return Enumerable.Range(0, rows ? s.Height : s.Width).Where(i => inked(i) && (i == 0 || !inked(i - 1))).ToArray();
        }

        // Runs the start while the dialog, once shown, is answered as a user would.
        private static int RunAnswering(Action<Form> answer, Surface input, out Surface output)
        {
            // Idle fires once the message loop has nothing to do, which includes while the modal
            // dialog is up. The Visible check skips a dialog that is listed but not yet shown. The
            // handler can fire on several idle events before the dialog closes.
            EventHandler onIdle = (s, e) =>
            {
                Form dialog = Application.OpenForms.OfType<EffectConfigDialog>().FirstOrDefault();
                if (dialog != null && dialog.Visible) answer(dialog);
            };
            Application.Idle += onIdle;
            try
            {
                // The exit code of Run is returned; the tests expect 0 after OK and a nonzero code
                // after Cancel.
                return Run(typeof(TextPlusExEffectPlugin), input, out output);
            }
            finally
            {
                Application.Idle -= onIdle;
            }
        }

        [Fact]
        public void The_start_shows_the_dialog_and_renders_its_text_after_OK()
        {
            Surface output;
            Assert.Equal(0, RunAnswering(dialog =>
            {
                // Controls is searched by name among the form's direct children, so renaming or
                // nesting a control makes this lookup return null.
                dialog.Controls["richTextBox"].Text = "Hi";
                ((Button)dialog.Controls["buttonOK"]).PerformClick();
            }, Image(120, 80, Rgba(0, 200, 0)), out output));
            // Canvas clear is on in a fresh dialog: the text stands in black on transparency.
            Rectangle text = Box(output, c => c.A > 200);
            Assert.False(text.IsEmpty);
            // The text must stay in the upper-left part of the 120 by 80 image.
            Assert.True(text.Right < 60 && text.Bottom < 40);
            // The bottom-right pixel, which started green, must come out fully transparent.
            Assert.Equal(0, output[100, 70].A);
        }

        [Fact]
        public void Cancel_writes_nothing_and_fails()
        {
            Surface output;
            // Cancel must give a nonzero code and leave output null.
            Assert.NotEqual(0, RunAnswering(dialog => ((Button)dialog.Controls["buttonCancel"]).PerformClick(),
                Image(20, 20, Rgba(0, 200, 0)), out output));
            Assert.Null(output);
        }

        [Fact]
        public void Text_is_drawn_in_its_colour_at_its_position_over_the_image()
        {
            EffectPluginConfigToken token = Red("H");
            // With canvas clear off the white image stays under the text.
            token.canvasclear = false;
            token.positionX = 30;
            token.positionY = 40;
            Surface output = Render(token, Image(120, 100, Rgba(255, 255, 255)));
            Rectangle glyph = Box(output, Near(255, 0, 0));
            // The ranges leave room for the glyph's side bearing and for the space above the cap
            // height.
            Assert.InRange(glyph.Left, 30, 36);
            Assert.InRange(glyph.Top, 40, 50);
            // A corner away from the glyph must still be the original white.
            Assert.Equal(Rgba(255, 255, 255), output[5, 5]);
        }

        [Fact]
        public void Canvas_clear_leaves_only_the_text()
        {
            Surface output = Render(Red("H"), Image(120, 100, Rgba(255, 255, 255)));
            Assert.False(Box(output, Near(255, 0, 0)).IsEmpty);
            Assert.Equal(0, output[100, 90].A);
        }

        [Fact]
        public void Justify_spreads_each_line_over_its_width()
        {
            // "iii" is narrow, so with the default style it ends well short of the 150 width.
            EffectPluginConfigToken token = Red("iii");
            Rectangle left = Glyphs(token);
            token.style = 3;
            token.equalspace = 150;
            Rectangle justified = Glyphs(token);
            Assert.True(left.Right < 40);
            // Justifying must keep the line's start within one pixel.
            Assert.InRange(justified.Left, left.Left - 1, left.Left + 1);
            // The justified right edge sits near the 150 width measured from the start at x = 10,
            // about 160.
            Assert.InRange(justified.Right, 150, 162);
        }

        [Fact]
        public void A_vertical_style_stacks_the_characters_downwards()
        {
            // Styles 5 and 4 are both expected to stack downwards. Three stacked H glyphs give a
            // box more than twice as tall as it is wide.
            EffectPluginConfigToken token = Red("HHH");
            token.style = 5;
            Rectangle column = Glyphs(token);
            Assert.True(column.Height > 2 * column.Width, column.ToString());
            token.style = 4;
            column = Glyphs(token);
            Assert.True(column.Height > 2 * column.Width, column.ToString());
        }

        [Fact]
        public void The_manual_pitch_sets_the_advance_of_each_character()
        {
            EffectPluginConfigToken token = Red("HH");
            token.mpitchcheck = true;
            token.munualpitch = 40;
            // Runs over columns gives one start per H.
            int[] starts = Runs(Render(token, Image(240, 160, Rgba(255, 255, 255))), false);
            Assert.Equal(2, starts.Length);
            // With manual pitch 40, the two starts must be 40 apart, plus or minus one.
            Assert.InRange(starts[1] - starts[0], 39, 41);
        }

        [Fact]
        public void The_line_space_sets_the_pitch_of_the_lines()
        {
            EffectPluginConfigToken token = Red("H\nH");
            token.lspacecheck = true;
            token.linespace = 50;
            // Runs over rows gives one start per line.
            int[] starts = Runs(Render(token, Image(240, 160, Rgba(255, 255, 255))), true);
            Assert.Equal(2, starts.Length);
            Assert.InRange(starts[1] - starts[0], 49, 51);
        }

        [Fact]
        public void The_dialog_shows_its_token_and_gives_every_value_back_after_a_change()
        {
            // The chosen font differs from FontName, so the combo box has to change to match the
            // token. First throws if no such font is installed.
            string font = new System.Drawing.Text.InstalledFontCollection().Families
                .First(f => f.IsStyleAvailable(FontStyle.Regular) && f.Name != FontName).Name;
            // Every field is set away from its default, so any field the dialog drops or alters
            // shows up in the comparison below.
            EffectPluginConfigToken given = new EffectPluginConfigToken
            {
                tptext = "abc", font = font, size = 33.5m, aspratio = 1.5f, bold = true, colorB = 9, colorG = 8, colorR = 7,
                lspacecheck = true, linespace = 44, lheadcheck = true, linehead = -3, mpitchcheck = true, munualpitch = 12,
                position = true, positionX = -5, positionY = 6, equalspace = 300, rotate = 30, canvasclear = false, style = 2
            };
            using (EffectPluginConfigDialog dialog = new EffectPluginConfigDialog())
            {
                // The dialog gets a clone so that given stays as the expected copy.
                dialog.EffectToken = (EffectPluginConfigToken)given.Clone();
                dialog.Show();
                // DoEvents lets the shown form handle its pending messages before its controls are
                // read.
                Application.DoEvents();
                Assert.Equal(font, dialog.Controls["comboBoxFontName"].Text);
                Assert.Equal("abc", dialog.Controls["richTextBox"].Text);
                Assert.Equal(33.5m, ((NumericUpDown)dialog.Controls["numericUdFontSize"]).Value);
                // Style 2 is expected to check radioButton3.
                Assert.True(((RadioButton)dialog.Controls["radioButton3"]).Checked);
                Assert.Equal(Color.FromArgb(7, 8, 9).ToArgb(), dialog.Controls["buttonFontColor"].BackColor.ToArgb());

                ((CheckBox)dialog.Controls["checkFontItalic"]).Checked = true;
                // The italic change is mirrored in given, so only the box the user touched is
                // expected to differ from the original.
                given.italic = true;
                EffectPluginConfigToken back = (EffectPluginConfigToken)dialog.EffectToken;
                foreach (var field in typeof(EffectPluginConfigToken).GetFields())
                    Assert.True(Equals(field.GetValue(given), field.GetValue(back)), field.Name);
                dialog.Close();
            }
        }

        [Fact]
        public void A_justified_token_checks_its_button_and_enables_the_width_box()
        {
            using (EffectPluginConfigDialog dialog = new EffectPluginConfigDialog())
            {
                dialog.EffectToken = new EffectPluginConfigToken { font = FontName, style = 3 };
                dialog.Show();
                // Style 3 is expected to check radioButton4, enable the width box and disable the
                // pitch box.
                Assert.True(((RadioButton)dialog.Controls["radioButton4"]).Checked);
                Assert.True(((NumericUpDown)dialog.Controls["numericUpDownEqual"]).Enabled);
                Assert.False(((NumericUpDown)dialog.Controls["numericUdpitch"]).Enabled);
                Assert.Equal(3, ((EffectPluginConfigToken)dialog.EffectToken).style);
                dialog.Close();
            }
        }

        // Save and open answer their file dialogs with one path; the text comes back as it was.
        [Fact]
        public void Saved_settings_open_with_the_whole_text()
        {
            // A fresh GUID keeps the temp file from clashing with any other run.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "textplus-" + Guid.NewGuid().ToString("N") + ".dtp");
            EventHandler onIdle = (s, e) =>
            {
                // Any visible form other than the effect dialog is taken to be the file dialog.
                Form files = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !(f is EffectConfigDialog));
                if (files == null) return;
                Label name = files.Controls.OfType<Label>().First(l => l.Text == "File name:");
                // The file-name combo box is the one whose top is nearest the "File name:" label.
                files.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - name.Top)).First().Text = path;
                files.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
            Application.Idle += onIdle;
            try
            {
                using (EffectPluginConfigDialog dialog = new EffectPluginConfigDialog())
                {
                    dialog.EffectToken = new EffectPluginConfigToken { font = FontName };
                    dialog.Show();
                    Control text = dialog.Controls["richTextBox"];
                    // The bar and the newline test that characters which could act as separators
                    // survive the save.
                    text.Text = "a|b\nc";
                    ((Button)dialog.Controls["buttonSave"]).PerformClick();
                    // The text is overwritten, so the open step has to bring the saved text back.
                    text.Text = "other";
                    ((Button)dialog.Controls["buttonOpen"]).PerformClick();
                    Assert.Equal("a|b\nc", text.Text);
                    dialog.Close();
                }
            }
            finally
            {
                Application.Idle -= onIdle;
                // The file is deleted even when an assertion fails.
                System.IO.File.Delete(path);
            }
        }
    }
}
