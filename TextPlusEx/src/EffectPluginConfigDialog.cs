/*
 * Provides the Paint.NET settings dialog for a text-drawing effect. Its controls hold the text,
 * font, size, aspect ratio, alignment or writing style, colour, spacing, position, rotation and a
 * canvas-clear flag. Most control events call the base class's FinishTokenUpdate, so the
 * EffectPluginConfigToken keeps following the dialog. InitDialogFromToken pushes a token's values
 * into the controls and InitTokenFromDialog copies them back, but the style number and the three
 * colour bytes are written into the token directly by the handlers that change them. The Load
 * handler fills the font list and hooks an owner-drawn preview for each name. Save and Open write
 * and read a single-line, pipe-separated file, and both must use the same field order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
namespace TextPlusEx
{
    /// <summary>
    /// Summary description for EffectPluginConfigDialog.
    /// </summary>
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        private Button buttonOK;
        /// <summary>
        /// The six style buttons share the form as their container, so checking one unchecks the
        /// rest. radioButton1 to radioButton6 map to token.style 0 to 5.
        /// </summary>
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private Button buttonOpen;
        private Button buttonSave;
        /// <summary>
        /// Holds the text to draw. InitializeComponent gives it a MaxLength of 4096.
        /// </summary>
        private RichTextBox richTextBox;
        private Label label2;
        private Label label3;
        private ComboBox comboBoxFontName;
        private Label label4;
        /// <summary>
        /// Decimal box from 0.1 to 10 with two decimal places, stepped by 0.1. InitTokenFromDialog
        /// casts it to float for the token.
        /// </summary>
        private NumericUpDown numericUdAspectRatio;
        private Label label5;
        /// <summary>
        /// Its BackColor is where the dialog keeps the chosen colour. The colour handler, reset and
        /// Open copy the token's colour bytes from it.
        /// </summary>
        private Button buttonFontColor;
        private CheckBox checkLineSpace;
        private NumericUpDown numericUdLineSpace;
        /// <summary>
        /// Enabled or greyed by both the style handlers and checkPitch_CheckedChanged, so its state
        /// follows whichever of them ran last.
        /// </summary>
        private NumericUpDown numericUdpitch;
        private CheckBox checkPitch;
        /// <summary>
        /// Width box used by the justified style. Only radioButton4's handler enables it.
        /// </summary>
        private NumericUpDown numericUpDownEqual;
        private CheckBox checkPosition;
        private Label label6;
        /// <summary>
        /// The X and Y boxes both range from -9999 to 9999 and start at 20.
        /// </summary>
        private NumericUpDown numericUpDownX;
        private Label label7;
        private NumericUpDown numericUpDownY;
        private Button buttonAllReset;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog openFileDialog1;
        private Label label8;
        private CheckBox checkCanvasClear;
        /// <summary>
        /// Rotation in whole degrees from -180 to 180, with a tick every 20.
        /// </summary>
        private TrackBar trackBarRotate;
        private Label label9;
        private Label labelAngle;
        /// <summary>
        /// Sets the rotation back to 0.
        /// </summary>
        private Button button1;
        private ColorDialog colorDialog1;
        private CheckBox checkFontBold;
        private CheckBox checkFontItalic;
        private NumericUpDown numericUdFontSize;
        private ToolTip toolTip1;

        /// <summary>
        /// Container passed to the ToolTip constructor, so the tooltip belongs to the form's
        /// component set.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Line-head offset box, ranging from -9999 to 9999 and starting at 0.
        /// </summary>
        private NumericUpDown numericUdLineHead;
        private CheckBox checkLineHead;
        private Button buttonTextClear;
        private Button buttonCancel;

        /// <summary>
        /// Builds every control. The font list stays empty until the Load handler fills it.
        /// </summary>
        public EffectPluginConfigDialog()
        {
            // Must run before anything touches a control, because every control field is null
            // until it does.
            InitializeComponent();
        }

        protected override void InitialInitToken()
        {
            // The handlers below cast EffectToken back to this type, so the dialog relies on the
            // token being an EffectPluginConfigToken.
            theEffectToken = new EffectPluginConfigToken();
        }

        /// <summary>
        /// Style and colour are not copied here. The radio-button handlers and the colour, reset
        /// and open handlers write those fields straight into the token, so they must set them
        /// before calling FinishTokenUpdate.
        /// </summary>
        protected override void InitTokenFromDialog()
        {
            ((EffectPluginConfigToken)EffectToken).tptext = richTextBox.Text;
            ((EffectPluginConfigToken)EffectToken).font = comboBoxFontName.Text;
            ((EffectPluginConfigToken)EffectToken).size = numericUdFontSize.Value;
            ((EffectPluginConfigToken)EffectToken).aspratio = (float)numericUdAspectRatio.Value;
            ((EffectPluginConfigToken)EffectToken).bold = checkFontBold.Checked;
            ((EffectPluginConfigToken)EffectToken).italic = checkFontItalic.Checked;
            ((EffectPluginConfigToken)EffectToken).lspacecheck = checkLineSpace.Checked;
            ((EffectPluginConfigToken)EffectToken).linespace = (int)numericUdLineSpace.Value;
            ((EffectPluginConfigToken)EffectToken).lheadcheck = checkLineHead.Checked;
            ((EffectPluginConfigToken)EffectToken).linehead = (int)numericUdLineHead.Value;
            ((EffectPluginConfigToken)EffectToken).mpitchcheck = checkPitch.Checked;
            ((EffectPluginConfigToken)EffectToken).munualpitch = (int)numericUdpitch.Value;
            ((EffectPluginConfigToken)EffectToken).position = checkPosition.Checked;
            ((EffectPluginConfigToken)EffectToken).positionX = (int)numericUpDownX.Value;
            ((EffectPluginConfigToken)EffectToken).positionY = (int)numericUpDownY.Value;
            ((EffectPluginConfigToken)EffectToken).equalspace = (int)numericUpDownEqual.Value;
            ((EffectPluginConfigToken)EffectToken).rotate = trackBarRotate.Value;
            ((EffectPluginConfigToken)EffectToken).canvasclear = checkCanvasClear.Checked;
    }

    /// <summary>
    /// Every assignment below raises the control's Changed event, and each of those handlers calls
    /// FinishTokenUpdate. NumericUpDown.Value and TrackBar.Value throw ArgumentOutOfRangeException
    /// when a token value falls outside the ranges set in InitializeComponent. For example, size
    /// must be 6 to 9999, aspratio 0.1 to 10, and rotate -180 to 180.
    /// </summary>
    protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            // The cast throws InvalidCastException if a token of any other type is passed in.
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            richTextBox.Text = token.tptext;
            comboBoxFontName.Text = token.font;
            // token.size is already decimal and goes in as it is. aspratio is float and is
            // converted, so 1.5f becomes 1.5m.
            numericUdFontSize.Value = token.size;
            numericUdAspectRatio.Value = (decimal)token.aspratio;
            checkFontBold.Checked = token.bold;
            checkFontItalic.Checked = token.italic;
            // The colour is rebuilt from the three stored bytes. Alpha is not kept in the token.
            buttonFontColor.BackColor = ColorBgra.FromBgr(token.colorB, token.colorG, token.colorR);
            // Each checkbox assignment runs its handler, which enables or greys the matching
            // number box before that box's value is set.
            checkLineSpace.Checked = token.lspacecheck;
            numericUdLineSpace.Value = token.linespace;
            checkLineHead.Checked = token.lheadcheck;
            numericUdLineHead.Value = token.linehead;
            checkPitch.Checked = token.mpitchcheck;
            numericUdpitch.Value = token.munualpitch;
            checkPosition.Checked = token.position;
            numericUpDownX.Value = token.positionX;
            numericUpDownY.Value = token.positionY;
            numericUpDownEqual.Value = token.equalspace;
            // Setting the track bar raises ValueChanged, which also rewrites labelAngle.
            trackBarRotate.Value = token.rotate;
            checkCanvasClear.Checked = token.canvasclear;

            // For a style of 0 to 5, exactly one button ends up checked. Any other value leaves
            // all six unchecked. Unchecking a button that was checked still runs its handler,
            // which then only calls FinishTokenUpdate.
            if (token.style == 0) radioButton1.Checked = true;
            else radioButton1.Checked = false;
            if (token.style == 1) radioButton2.Checked = true;
            else radioButton2.Checked = false;
            if (token.style == 2) radioButton3.Checked = true;
            else radioButton3.Checked = false;
            if (token.style == 3) radioButton4.Checked = true;
            else radioButton4.Checked = false;
            if (token.style == 4) radioButton5.Checked = true;
            else radioButton5.Checked = false;
            if (token.style == 5) radioButton6.Checked = true;
            else radioButton6.Checked = false;
    }

        /// <summary>
        /// Decimal literals use the int[] {lo, mid, hi, flags} form. Bits 16 to 23 of flags hold
        /// the scale and the top bit holds the sign. So {1,0,0,65536} is 0.1 and
        /// {9999,0,0,-2147483648} is -9999.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxFontName = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUdFontSize = new System.Windows.Forms.NumericUpDown();
            this.numericUdAspectRatio = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.buttonFontColor = new System.Windows.Forms.Button();
            this.checkLineSpace = new System.Windows.Forms.CheckBox();
            this.numericUdLineSpace = new System.Windows.Forms.NumericUpDown();
            this.numericUdpitch = new System.Windows.Forms.NumericUpDown();
            this.checkPitch = new System.Windows.Forms.CheckBox();
            this.numericUpDownEqual = new System.Windows.Forms.NumericUpDown();
            this.checkPosition = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.numericUpDownY = new System.Windows.Forms.NumericUpDown();
            this.buttonAllReset = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label8 = new System.Windows.Forms.Label();
            this.checkCanvasClear = new System.Windows.Forms.CheckBox();
            this.trackBarRotate = new System.Windows.Forms.TrackBar();
            this.label9 = new System.Windows.Forms.Label();
            this.labelAngle = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.checkFontBold = new System.Windows.Forms.CheckBox();
            this.checkFontItalic = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.numericUdLineHead = new System.Windows.Forms.NumericUpDown();
            this.checkLineHead = new System.Windows.Forms.CheckBox();
            this.buttonTextClear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdAspectRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdLineSpace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdpitch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEqual)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRotate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdLineHead)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(242, 398);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(164, 398);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // radioButton6
            // 
            this.radioButton6.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton6.AutoSize = true;
            this.radioButton6.Image = Properties.Resources.AlignVJ;
            this.radioButton6.Location = new System.Drawing.Point(137, 17);
            this.radioButton6.Margin = new System.Windows.Forms.Padding(1);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(24, 24);
            this.radioButton6.TabIndex = 8;
            this.toolTip1.SetToolTip(this.radioButton6, "和文縦書き");
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.radioButton6_CheckedChanged);
            // 
            // radioButton5
            // 
            this.radioButton5.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton5.AutoSize = true;
            this.radioButton5.Image = Properties.Resources.AlignVE;
            this.radioButton5.Location = new System.Drawing.Point(111, 17);
            this.radioButton5.Margin = new System.Windows.Forms.Padding(1);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(24, 24);
            this.radioButton5.TabIndex = 7;
            this.toolTip1.SetToolTip(this.radioButton5, "欧文縦書き");
            this.radioButton5.UseVisualStyleBackColor = true;
            this.radioButton5.CheckedChanged += new System.EventHandler(this.radioButton5_CheckedChanged);
            // 
            // radioButton4
            // 
            this.radioButton4.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton4.AutoSize = true;
            this.radioButton4.Image = Properties.Resources.AlignEQ;
            this.radioButton4.Location = new System.Drawing.Point(85, 17);
            this.radioButton4.Margin = new System.Windows.Forms.Padding(1);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(24, 24);
            this.radioButton4.TabIndex = 6;
            this.toolTip1.SetToolTip(this.radioButton4, "両端揃え");
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButton4_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton3.AutoSize = true;
            this.radioButton3.Image = Properties.Resources.AlignR;
            this.radioButton3.Location = new System.Drawing.Point(59, 17);
            this.radioButton3.Margin = new System.Windows.Forms.Padding(1);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(24, 24);
            this.radioButton3.TabIndex = 5;
            this.toolTip1.SetToolTip(this.radioButton3, "右寄せ");
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton2.AutoSize = true;
            this.radioButton2.Image = Properties.Resources.AlignC;
            this.radioButton2.Location = new System.Drawing.Point(33, 17);
            this.radioButton2.Margin = new System.Windows.Forms.Padding(1);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(24, 24);
            this.radioButton2.TabIndex = 4;
            this.toolTip1.SetToolTip(this.radioButton2, "中央揃え");
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Image = Properties.Resources.AlignL;
            this.radioButton1.Location = new System.Drawing.Point(7, 17);
            this.radioButton1.Margin = new System.Windows.Forms.Padding(1);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(24, 24);
            this.radioButton1.TabIndex = 3;
            this.radioButton1.TabStop = true;
            this.toolTip1.SetToolTip(this.radioButton1, "左寄せ");
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(164, 17);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(75, 23);
            this.buttonOpen.TabIndex = 9;
            this.buttonOpen.Text = "開く";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(242, 17);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 10;
            this.buttonSave.Text = "保存";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // richTextBox
            // 
            this.richTextBox.Location = new System.Drawing.Point(7, 58);
            this.richTextBox.MaxLength = 4096;
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.Size = new System.Drawing.Size(310, 120);
            this.richTextBox.TabIndex = 11;
            this.richTextBox.Text = "";
            this.richTextBox.TextChanged += new System.EventHandler(this.richTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 13;
            this.label2.Text = "テキスト";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 209);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 12);
            this.label3.TabIndex = 14;
            this.label3.Text = "フォント";
            // 
            // comboBoxFontName
            // 
            this.comboBoxFontName.FormattingEnabled = true;
            this.comboBoxFontName.Location = new System.Drawing.Point(7, 224);
            this.comboBoxFontName.Name = "comboBoxFontName";
            this.comboBoxFontName.Size = new System.Drawing.Size(112, 20);
            this.comboBoxFontName.TabIndex = 15;
            this.comboBoxFontName.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontName_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(131, 209);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(34, 12);
            this.label4.TabIndex = 16;
            this.label4.Text = "サイズ";
            // 
            // numericUdFontSize
            // 
            this.numericUdFontSize.DecimalPlaces = 1;
            this.numericUdFontSize.Location = new System.Drawing.Point(124, 225);
            this.numericUdFontSize.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUdFontSize.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.numericUdFontSize.Name = "numericUdFontSize";
            this.numericUdFontSize.Size = new System.Drawing.Size(56, 19);
            this.numericUdFontSize.TabIndex = 17;
            this.numericUdFontSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUdFontSize.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUdFontSize.ValueChanged += new System.EventHandler(this.numericUdFontSize_ValueChanged);
            // 
            // numericUdAspectRatio
            // 
            this.numericUdAspectRatio.DecimalPlaces = 2;
            this.numericUdAspectRatio.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUdAspectRatio.Location = new System.Drawing.Point(187, 225);
            this.numericUdAspectRatio.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUdAspectRatio.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUdAspectRatio.Name = "numericUdAspectRatio";
            this.numericUdAspectRatio.Size = new System.Drawing.Size(50, 19);
            this.numericUdAspectRatio.TabIndex = 18;
            this.numericUdAspectRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUdAspectRatio.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUdAspectRatio.ValueChanged += new System.EventHandler(this.numericUdAspectRatio_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(189, 208);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 19;
            this.label5.Text = "縦横比";
            // 
            // buttonFontColor
            // 
            this.buttonFontColor.BackColor = System.Drawing.Color.Black;
            this.buttonFontColor.Font = new System.Drawing.Font("Dutch801 XBd BT", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFontColor.Location = new System.Drawing.Point(292, 219);
            this.buttonFontColor.Margin = new System.Windows.Forms.Padding(1);
            this.buttonFontColor.Name = "buttonFontColor";
            this.buttonFontColor.Size = new System.Drawing.Size(25, 25);
            this.buttonFontColor.TabIndex = 22;
            this.toolTip1.SetToolTip(this.buttonFontColor, "色の選択");
            this.buttonFontColor.UseVisualStyleBackColor = false;
            this.buttonFontColor.Click += new System.EventHandler(this.buttonFontColor_Click);
            // 
            // checkLineSpace
            // 
            this.checkLineSpace.AutoSize = true;
            this.checkLineSpace.Location = new System.Drawing.Point(7, 257);
            this.checkLineSpace.Name = "checkLineSpace";
            this.checkLineSpace.Size = new System.Drawing.Size(72, 16);
            this.checkLineSpace.TabIndex = 23;
            this.checkLineSpace.Text = "行間調整";
            this.checkLineSpace.UseVisualStyleBackColor = true;
            this.checkLineSpace.CheckedChanged += new System.EventHandler(this.checkLineSpace_CheckedChanged);
            // 
            // numericUdLineSpace
            // 
            this.numericUdLineSpace.Enabled = false;
            this.numericUdLineSpace.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.numericUdLineSpace.Location = new System.Drawing.Point(85, 254);
            this.numericUdLineSpace.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUdLineSpace.Name = "numericUdLineSpace";
            this.numericUdLineSpace.Size = new System.Drawing.Size(50, 19);
            this.numericUdLineSpace.TabIndex = 24;
            this.numericUdLineSpace.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUdLineSpace.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numericUdLineSpace.ValueChanged += new System.EventHandler(this.numericUdLineSpace_ValueChanged);
            // 
            // numericUdpitch
            // 
            this.numericUdpitch.Enabled = false;
            this.numericUdpitch.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.numericUdpitch.Location = new System.Drawing.Point(85, 303);
            this.numericUdpitch.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUdpitch.Name = "numericUdpitch";
            this.numericUdpitch.Size = new System.Drawing.Size(50, 19);
            this.numericUdpitch.TabIndex = 25;
            this.numericUdpitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUdpitch.Value = new decimal(new int[] {
            26,
            0,
            0,
            0});
            this.numericUdpitch.ValueChanged += new System.EventHandler(this.numericUdpitch_ValueChanged);
            // 
            // checkPitch
            // 
            this.checkPitch.AutoSize = true;
            this.checkPitch.Location = new System.Drawing.Point(7, 306);
            this.checkPitch.Name = "checkPitch";
            this.checkPitch.Size = new System.Drawing.Size(73, 16);
            this.checkPitch.TabIndex = 26;
            this.checkPitch.Text = "ピッチ調整";
            this.checkPitch.UseVisualStyleBackColor = true;
            this.checkPitch.CheckedChanged += new System.EventHandler(this.checkPitch_CheckedChanged);
            // 
            // numericUpDownEqual
            // 
            this.numericUpDownEqual.Enabled = false;
            this.numericUpDownEqual.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.numericUpDownEqual.Location = new System.Drawing.Point(267, 304);
            this.numericUpDownEqual.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDownEqual.Name = "numericUpDownEqual";
            this.numericUpDownEqual.Size = new System.Drawing.Size(50, 19);
            this.numericUpDownEqual.TabIndex = 27;
            this.numericUpDownEqual.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownEqual.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownEqual.ValueChanged += new System.EventHandler(this.numericUpDownEqual_ValueChanged);
            // 
            // checkPosition
            // 
            this.checkPosition.AutoSize = true;
            this.checkPosition.Location = new System.Drawing.Point(158, 257);
            this.checkPosition.Name = "checkPosition";
            this.checkPosition.Size = new System.Drawing.Size(72, 16);
            this.checkPosition.TabIndex = 28;
            this.checkPosition.Text = "描画位置";
            this.checkPosition.UseVisualStyleBackColor = true;
            this.checkPosition.CheckedChanged += new System.EventHandler(this.checkPosition_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(228, 258);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(36, 12);
            this.label6.TabIndex = 29;
            this.label6.Text = "X座標";
            // 
            // numericUpDownX
            // 
            this.numericUpDownX.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownX.Enabled = false;
            this.numericUpDownX.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.numericUpDownX.Location = new System.Drawing.Point(267, 254);
            this.numericUpDownX.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDownX.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147483648});
            this.numericUpDownX.Name = "numericUpDownX";
            this.numericUpDownX.Size = new System.Drawing.Size(50, 19);
            this.numericUpDownX.TabIndex = 30;
            this.numericUpDownX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownX.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownX.ValueChanged += new System.EventHandler(this.numericUpDownX_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(228, 282);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 12);
            this.label7.TabIndex = 31;
            this.label7.Text = "Y座標";
            // 
            // numericUpDownY
            // 
            this.numericUpDownY.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownY.Enabled = false;
            this.numericUpDownY.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.numericUpDownY.Location = new System.Drawing.Point(267, 278);
            this.numericUpDownY.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDownY.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147483648});
            this.numericUpDownY.Name = "numericUpDownY";
            this.numericUpDownY.Size = new System.Drawing.Size(50, 19);
            this.numericUpDownY.TabIndex = 32;
            this.numericUpDownY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownY.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownY.ValueChanged += new System.EventHandler(this.numericUpDownY_ValueChanged);
            // 
            // buttonAllReset
            // 
            this.buttonAllReset.Location = new System.Drawing.Point(7, 398);
            this.buttonAllReset.Name = "buttonAllReset";
            this.buttonAllReset.Size = new System.Drawing.Size(75, 23);
            this.buttonAllReset.TabIndex = 33;
            this.buttonAllReset.Text = "リセット";
            this.buttonAllReset.UseVisualStyleBackColor = true;
            this.buttonAllReset.Click += new System.EventHandler(this.buttonAllReset_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "dtp";
            this.saveFileDialog1.Filter = "TextPlusEx|*.dtp|すべてのファイル|*.*";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "dtp";
            this.openFileDialog1.Filter = "TextPlusEx|*.dtp|すべてのファイル|*.*";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(192, 308);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(72, 12);
            this.label8.TabIndex = 34;
            this.label8.Text = "両端揃えの幅";
            // 
            // checkCanvasClear
            // 
            this.checkCanvasClear.AutoSize = true;
            this.checkCanvasClear.Checked = true;
            this.checkCanvasClear.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkCanvasClear.Location = new System.Drawing.Point(7, 351);
            this.checkCanvasClear.Name = "checkCanvasClear";
            this.checkCanvasClear.Size = new System.Drawing.Size(85, 16);
            this.checkCanvasClear.TabIndex = 35;
            this.checkCanvasClear.Text = "カンバスクリア";
            this.checkCanvasClear.UseVisualStyleBackColor = true;
            this.checkCanvasClear.CheckedChanged += new System.EventHandler(this.checkCanvasClear_CheckedChanged);
            // 
            // trackBarRotate
            // 
            this.trackBarRotate.Location = new System.Drawing.Point(164, 351);
            this.trackBarRotate.Maximum = 180;
            this.trackBarRotate.Minimum = -180;
            this.trackBarRotate.Name = "trackBarRotate";
            this.trackBarRotate.Size = new System.Drawing.Size(159, 45);
            this.trackBarRotate.TabIndex = 36;
            this.trackBarRotate.TickFrequency = 20;
            this.trackBarRotate.Scroll += new System.EventHandler(this.trackBarRotate_Scroll);
            this.trackBarRotate.ValueChanged += new System.EventHandler(this.trackBarRotate_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(171, 334);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 12);
            this.label9.TabIndex = 37;
            this.label9.Text = "回転角";
            // 
            // labelAngle
            // 
            this.labelAngle.AutoSize = true;
            this.labelAngle.Location = new System.Drawing.Point(218, 334);
            this.labelAngle.Name = "labelAngle";
            this.labelAngle.Size = new System.Drawing.Size(33, 12);
            this.labelAngle.TabIndex = 38;
            this.labelAngle.Text = "0 deg";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(276, 329);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(41, 23);
            this.button1.TabIndex = 39;
            this.button1.Text = "0 deg";
            this.toolTip1.SetToolTip(this.button1, "回転角のリセット");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // checkFontBold
            // 
            this.checkFontBold.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkFontBold.AutoSize = true;
            this.checkFontBold.Font = new System.Drawing.Font("Dutch801 XBd BT", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkFontBold.Location = new System.Drawing.Point(239, 219);
            this.checkFontBold.Margin = new System.Windows.Forms.Padding(1);
            this.checkFontBold.Name = "checkFontBold";
            this.checkFontBold.Size = new System.Drawing.Size(25, 25);
            this.checkFontBold.TabIndex = 40;
            this.checkFontBold.Text = "B";
            this.checkFontBold.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.checkFontBold, "太字");
            this.checkFontBold.UseVisualStyleBackColor = true;
            this.checkFontBold.CheckedChanged += new System.EventHandler(this.checkFontBold_CheckedChanged);
            // 
            // checkFontItalic
            // 
            this.checkFontItalic.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkFontItalic.AutoSize = true;
            this.checkFontItalic.Font = new System.Drawing.Font("Dutch801 XBd BT", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkFontItalic.Location = new System.Drawing.Point(266, 219);
            this.checkFontItalic.Margin = new System.Windows.Forms.Padding(1);
            this.checkFontItalic.Name = "checkFontItalic";
            this.checkFontItalic.Size = new System.Drawing.Size(25, 25);
            this.checkFontItalic.TabIndex = 41;
            this.checkFontItalic.Text = "I ";
            this.checkFontItalic.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.checkFontItalic, "斜体");
            this.checkFontItalic.UseVisualStyleBackColor = true;
            this.checkFontItalic.CheckedChanged += new System.EventHandler(this.checkFontItalic_CheckedChanged);
            // 
            // numericUdLineHead
            // 
            this.numericUdLineHead.Enabled = false;
            this.numericUdLineHead.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.numericUdLineHead.Location = new System.Drawing.Point(85, 279);
            this.numericUdLineHead.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUdLineHead.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147483648});
            this.numericUdLineHead.Name = "numericUdLineHead";
            this.numericUdLineHead.Size = new System.Drawing.Size(50, 19);
            this.numericUdLineHead.TabIndex = 43;
            this.numericUdLineHead.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUdLineHead.ValueChanged += new System.EventHandler(this.numericUdLineHead_ValueChanged);
            // 
            // checkLineHead
            // 
            this.checkLineHead.AutoSize = true;
            this.checkLineHead.Location = new System.Drawing.Point(7, 282);
            this.checkLineHead.Name = "checkLineHead";
            this.checkLineHead.Size = new System.Drawing.Size(72, 16);
            this.checkLineHead.TabIndex = 42;
            this.checkLineHead.Text = "行頭調整";
            this.checkLineHead.UseVisualStyleBackColor = true;
            this.checkLineHead.CheckedChanged += new System.EventHandler(this.checkLineHead_CheckedChanged);
            // 
            // buttonTextClear
            // 
            this.buttonTextClear.Location = new System.Drawing.Point(242, 180);
            this.buttonTextClear.Name = "buttonTextClear";
            this.buttonTextClear.Size = new System.Drawing.Size(75, 23);
            this.buttonTextClear.TabIndex = 44;
            this.buttonTextClear.Text = "テキストクリア";
            this.buttonTextClear.UseVisualStyleBackColor = true;
            this.buttonTextClear.Click += new System.EventHandler(this.buttonTextClear_Click);
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(326, 433);
            this.Controls.Add(this.buttonTextClear);
            this.Controls.Add(this.numericUdLineHead);
            this.Controls.Add(this.checkLineHead);
            this.Controls.Add(this.checkFontItalic);
            this.Controls.Add(this.checkFontBold);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.labelAngle);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.trackBarRotate);
            this.Controls.Add(this.checkCanvasClear);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.buttonAllReset);
            this.Controls.Add(this.numericUpDownY);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.numericUpDownX);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.checkPosition);
            this.Controls.Add(this.numericUpDownEqual);
            this.Controls.Add(this.checkPitch);
            this.Controls.Add(this.numericUdpitch);
            this.Controls.Add(this.numericUdLineSpace);
            this.Controls.Add(this.checkLineSpace);
            this.Controls.Add(this.buttonFontColor);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numericUdAspectRatio);
            this.Controls.Add(this.numericUdFontSize);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxFontName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.radioButton6);
            this.Controls.Add(this.radioButton5);
            this.Controls.Add(this.radioButton4);
            this.Controls.Add(this.radioButton3);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.Text = "Text+";
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.radioButton1, 0);
            this.Controls.SetChildIndex(this.radioButton2, 0);
            this.Controls.SetChildIndex(this.radioButton3, 0);
            this.Controls.SetChildIndex(this.radioButton4, 0);
            this.Controls.SetChildIndex(this.radioButton5, 0);
            this.Controls.SetChildIndex(this.radioButton6, 0);
            this.Controls.SetChildIndex(this.buttonOpen, 0);
            this.Controls.SetChildIndex(this.buttonSave, 0);
            this.Controls.SetChildIndex(this.richTextBox, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.comboBoxFontName, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.numericUdFontSize, 0);
            this.Controls.SetChildIndex(this.numericUdAspectRatio, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.buttonFontColor, 0);
            this.Controls.SetChildIndex(this.checkLineSpace, 0);
            this.Controls.SetChildIndex(this.numericUdLineSpace, 0);
            this.Controls.SetChildIndex(this.numericUdpitch, 0);
            this.Controls.SetChildIndex(this.checkPitch, 0);
            this.Controls.SetChildIndex(this.numericUpDownEqual, 0);
            this.Controls.SetChildIndex(this.checkPosition, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.numericUpDownX, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.numericUpDownY, 0);
            this.Controls.SetChildIndex(this.buttonAllReset, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.checkCanvasClear, 0);
            this.Controls.SetChildIndex(this.trackBarRotate, 0);
            this.Controls.SetChildIndex(this.label9, 0);
            this.Controls.SetChildIndex(this.labelAngle, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.checkFontBold, 0);
            this.Controls.SetChildIndex(this.checkFontItalic, 0);
            this.Controls.SetChildIndex(this.checkLineHead, 0);
            this.Controls.SetChildIndex(this.numericUdLineHead, 0);
            this.Controls.SetChildIndex(this.buttonTextClear, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUdFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdAspectRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdLineSpace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdpitch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEqual)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRotate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUdLineHead)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The token is completed before DialogResult is set, so it holds the final control values
        /// when the dialog closes.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// No DialogResult is set here.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // If the host shows the dialog with ShowDialog, WinForms reports Cancel when the form
            // closes this way.
            this.Close();
        }

        /// <summary>
        /// Changing the selection raises this event on both the old and the new button. Only the
        /// newly checked button sets the style, but both calls reach FinishTokenUpdate.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // Style 0, the left-aligned button by its tooltip. The justify width is greyed, and
            // the pitch box is enabled whatever checkPitch holds.
            if (radioButton1.Checked == true) 
            {
                ((EffectPluginConfigToken)EffectToken).style = 0;
                numericUpDownEqual.Enabled = false;
                numericUpDownEqual.ForeColor = System.Drawing.SystemColors.ButtonShadow;
                numericUdpitch.Enabled = true;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            FinishTokenUpdate();
        }

        /// <summary>
        /// Style 1, the centred button by its tooltip. It enables the same boxes as style 0.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton2.Checked == true)
            {
                ((EffectPluginConfigToken)EffectToken).style = 1;
                numericUpDownEqual.Enabled = false;
                numericUpDownEqual.ForeColor = System.Drawing.SystemColors.ButtonShadow;
                numericUdpitch.Enabled = true;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            FinishTokenUpdate();
        }

        /// <summary>
        /// Style 2, the right-aligned button by its tooltip. It enables the same boxes as style 0.
        /// </summary>
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton3.Checked == true)
            {
                ((EffectPluginConfigToken)EffectToken).style = 2;
                numericUpDownEqual.Enabled = false;
                numericUpDownEqual.ForeColor = System.Drawing.SystemColors.ButtonShadow;
                numericUdpitch.Enabled = true;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            FinishTokenUpdate();
        }

        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            // Style 3 uses the justify width instead of the pitch, so it enables the width box and
            // disables the pitch box. The other five styles do the reverse.
            if (radioButton4.Checked == true)
            {
                ((EffectPluginConfigToken)EffectToken).style = 3;
                numericUpDownEqual.Enabled = true;
                numericUpDownEqual.ForeColor = System.Drawing.SystemColors.WindowText;
                numericUdpitch.Enabled = false;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            }
            FinishTokenUpdate();
        }

        /// <summary>
        /// Style 4, vertical Western text by its tooltip. It enables the same boxes as style 0.
        /// </summary>
        private void radioButton5_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton5.Checked == true)
            {
                ((EffectPluginConfigToken)EffectToken).style = 4;
                numericUpDownEqual.Enabled = false;
                numericUpDownEqual.ForeColor = System.Drawing.SystemColors.ButtonShadow;
                numericUdpitch.Enabled = true;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            FinishTokenUpdate();
        }

        /// <summary>
        /// Style 5, vertical Japanese text by its tooltip. It enables the same boxes as style 0.
        /// </summary>
        private void radioButton6_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton6.Checked == true)
            {
                ((EffectPluginConfigToken)EffectToken).style = 5;
                numericUpDownEqual.Enabled = false;
                numericUpDownEqual.ForeColor = System.Drawing.SystemColors.ButtonShadow;
                numericUdpitch.Enabled = true;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            FinishTokenUpdate();
        }

        /// <summary>
        /// Runs on every edit, including edits made by code, so the token follows the text
        /// keystroke by keystroke.
        /// </summary>
        private void richTextBox_TextChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// The list is DropDownList, so the font name can only be one of these entries. Families
        /// without a Regular style are left out because ComboBox1_DrawItem builds each preview with
        /// new Font(name, size), which throws for a family that has no Regular style.
        /// </summary>
        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            comboBoxFontName.DropDownStyle = ComboBoxStyle.DropDownList;
            // OwnerDrawFixed makes the combo call ComboBox1_DrawItem for each row, and every row
            // gets the fixed height of 20 set next.
            comboBoxFontName.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxFontName.ItemHeight = 20;
            comboBoxFontName.DrawItem += ComboBox1_DrawItem;

            // InstalledFontCollection lists the font families installed on the system at the
            // moment Load runs.
            System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection();

            System.Drawing.FontFamily[] families = fonts.Families;
            // Families are added in the order Families returns them. A face without a Regular
            // style, such as a bold-only family, never appears.
            foreach (System.Drawing.FontFamily family in families)
                if(family.IsStyleAvailable(FontStyle.Regular))
                    comboBoxFontName.Items.Add(family.Name);
        }

        /// <summary>
        /// Each font name is drawn in its own face. e.Index is -1 when the edit area has no
        /// selected item, so combo.Text is used instead.
        /// </summary>
        private void ComboBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Paints the row background, which uses the highlight colour when the row is selected.
            e.DrawBackground();

            var combo = (ComboBox)sender;
            string text = e.Index > -1 ? combo.Items[e.Index].ToString() : combo.Text;

            // The preview uses the combo's own font size, so every row has the same point size and
            // only the typeface differs.
            var comboFont = new Font(text, combo.Font.Size);
            // e.ForeColor switches to the highlight text colour for the selected row, so the text
            // stays readable on the highlight.
            var brush = new SolidBrush(e.ForeColor);
            // This centres the text vertically. For example, a 20-pixel row with 14-pixel text
            // gives an offset of 3.
            float diff = (e.Bounds.Height - e.Graphics.MeasureString(text, comboFont).Height) / 2;
            e.Graphics.DrawString(text, comboFont, brush, e.Bounds.X, e.Bounds.Y + diff);

            // The font and brush are made for each row and disposed right after drawing, so no GDI
            // objects are held between paints.
            comboFont.Dispose();
            brush.Dispose();

            // Drawn last, so the focus rectangle lies over the text when the row has focus.
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Also fires when code sets Text to a matching entry, as InitDialogFromToken, reset and
        /// Open do.
        /// </summary>
        private void comboBoxFontName_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void numericUdFontSize_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void numericUdAspectRatio_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void checkFontBold_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void checkFontItalic_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// colorDialog1.Color is not set from the button first, so the picker opens on the last
        /// colour it returned, which starts as black.
        /// </summary>
        private void buttonFontColor_Click(object sender, EventArgs e)
        {
            // If the dialog is cancelled, the button keeps its colour. The token is still
            // rewritten from that colour.
            if (colorDialog1.ShowDialog() == DialogResult.OK)
                buttonFontColor.BackColor = colorDialog1.Color;

            ((EffectPluginConfigToken)EffectToken).colorB = buttonFontColor.BackColor.B;
            ((EffectPluginConfigToken)EffectToken).colorG = buttonFontColor.BackColor.G;
            ((EffectPluginConfigToken)EffectToken).colorR = buttonFontColor.BackColor.R;

            FinishTokenUpdate();
        }

        /// <summary>
        /// Only changes whether the spacing box can be edited. The lspacecheck flag itself reaches
        /// the token through FinishTokenUpdate.
        /// </summary>
        private void checkLineSpace_CheckedChanged(object sender, EventArgs e)
        {
            if (checkLineSpace.Checked == true)
            {
                numericUdLineSpace.Enabled = true;
                numericUdLineSpace.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            else if (checkLineSpace.Checked == false)
            {
                // The box keeps its value while disabled. Only its enabled state and colour
                // change.
                numericUdLineSpace.Enabled = false;
                // ButtonShadow greys the digits, and WindowText restores them when the box is
                // enabled again.
                numericUdLineSpace.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            }
            FinishTokenUpdate();
        }

        private void numericUdLineSpace_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// Works the same way as the line-spacing checkbox, but for the line-head box.
        /// </summary>
        private void checkLineHead_CheckedChanged(object sender, EventArgs e)
        {
            if (checkLineHead.Checked == true)
            {
                numericUdLineHead.Enabled = true;
                numericUdLineHead.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            else if (checkLineHead.Checked == false)
            {
                numericUdLineHead.Enabled = false;
                numericUdLineHead.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            }
            FinishTokenUpdate();
        }

        private void numericUdLineHead_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void checkPitch_CheckedChanged(object sender, EventArgs e)
        {
            // The pitch box is enabled only when pitch adjustment is ticked and style 3,
            // justified, is not selected.
            if ((radioButton4.Checked == false) && (checkPitch.Checked == true))
            {
                numericUdpitch.Enabled = true;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            else if ((radioButton4.Checked == true) || (checkPitch.Checked == false))
            {
                numericUdpitch.Enabled = false;
                numericUdpitch.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            }
            FinishTokenUpdate();
        }

        private void numericUdpitch_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// Ticking this enables or greys both coordinate boxes together, never one at a time.
        /// </summary>
        private void checkPosition_CheckedChanged(object sender, EventArgs e)
        {
            if (checkPosition.Checked == true)
            {
                numericUpDownX.Enabled = true;
                numericUpDownX.ForeColor = System.Drawing.SystemColors.WindowText;
                numericUpDownY.Enabled = true;
                numericUpDownY.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            else if (checkPosition.Checked == false)
            {
                numericUpDownX.Enabled = false;
                numericUpDownX.ForeColor = System.Drawing.SystemColors.ButtonShadow;
                numericUpDownY.Enabled = false;
                numericUpDownY.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            }
            FinishTokenUpdate();
        }

        private void numericUpDownX_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void numericUpDownY_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void numericUpDownEqual_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void buttonAllReset_Click(object sender, EventArgs e)
        {
            // Checking radioButton1 runs its handler, which sets style 0 and updates which boxes
            // are enabled.
            radioButton1.Checked = true;
            // With the DropDownList style set in Load, assigning Text selects the list entry whose
            // text matches.
            comboBoxFontName.Text = "Arial";
            // The reset values are fixed here, for example size 20, line space 26 and X and Y of
            // 10. They are not read back from InitializeComponent.
            numericUdFontSize.Value = 20;
            numericUdAspectRatio.Value = 1;
            checkFontBold.Checked = false;
            checkFontItalic.Checked = false;
            // Setting BackColor does not update the token, so the colour bytes are zeroed to match
            // black.
            buttonFontColor.BackColor = Color.Black;

            // Each option is unticked first, which greys its box. The box's value is then set
            // while it is disabled, and code can still assign Value to a disabled NumericUpDown.
            checkLineSpace.Checked = false;
            numericUdLineSpace.Value = 26;
            checkLineHead.Checked = false;
            numericUdLineHead.Value = 0;
            checkPitch.Checked = false;
            numericUdpitch.Value = 26;
            checkPosition.Checked = false;
            numericUpDownX.Value = 10;
            numericUpDownY.Value = 10;
            numericUpDownEqual.Value = 200;

            ((EffectPluginConfigToken)EffectToken).colorB = 0;
            ((EffectPluginConfigToken)EffectToken).colorG = 0;
            ((EffectPluginConfigToken)EffectToken).colorR = 0;
            trackBarRotate.Value = 0;

            // This final call refreshes the token even when no control value actually changed, for
            // example when reset is pressed twice. It also reports the colour bytes that were
            // written directly above.
            FinishTokenUpdate();
        }


        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Nothing is written if the user cancels. The style is read from the token, not from a
            // control, because the radio handlers only keep it there.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                var strPath = saveFileDialog1.FileName;
                // This writes 23 pipe-separated fields and no line break after them. Their order must
                // match the dat[] indexes read in buttonOpen_Click, and the free text goes last.
                var strCnt = string.Join("|",
                    new string[]{ "TextPlusData"
                        ,((EffectPluginConfigToken)EffectToken).style.ToString()
                        ,comboBoxFontName.Text
                        ,numericUdFontSize.Value.ToString()
                        ,numericUdAspectRatio.Value.ToString()
                        ,checkFontBold.Checked.ToString()
                        ,checkFontItalic.Checked.ToString()
                        ,buttonFontColor.BackColor.B.ToString()
                        ,buttonFontColor.BackColor.G.ToString()
                        ,buttonFontColor.BackColor.R.ToString()
                        ,checkLineSpace.Checked.ToString()
                        ,numericUdLineSpace.Value.ToString()
                        ,checkLineHead.Checked.ToString()
                        ,numericUdLineHead.Value.ToString()
                        ,checkPitch.Checked.ToString()
                        ,numericUdpitch.Value.ToString()
                        ,checkPosition.Checked.ToString()
                        ,numericUpDownX.Value.ToString()
                        ,numericUpDownY.Value.ToString()
                        ,numericUpDownEqual.Value.ToString()
                        ,trackBarRotate.Value.ToString()
                        ,checkCanvasClear.Checked.ToString()
                        ,richTextBox.Text
                    });
                // StreamWriter writes UTF-8 by default and StreamReader reads UTF-8 by default, so
                // Japanese text keeps its characters between save and load.
                using (var sr = new StreamWriter(strPath))
                {
                    // The StreamWriter constructor overwrites any file already at the chosen path.
                    sr.Write(strCnt);
                }
            }
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                var strPath = openFileDialog1.FileName;
                var strCnt = string.Empty;
                // A missing or locked file throws out of this handler before any control changes.
                using (var sr = new StreamReader(strPath))
                {
                    // ReadToEnd returns the whole file, so line breaks inside the saved text come
                    // back as they were.
                    strCnt = sr.ReadToEnd();
                    //文字列の値を変える
                    // The free text is the last of the 23 fields and may hold '|' itself.
                    string[] dat = strCnt.Split(new[] { '|' }, 23);
                    // Only files whose first field is the "TextPlusData" header are applied. A
                    // file with fewer than 23 fields, or a field that fails to parse, throws out
                    // of this handler, and any controls already set keep their new values.
                    if (dat[0] == "TextPlusData")
                    {
                        // Checking a radio button raises its CheckedChanged handler, which writes
                        // token.style. A value outside 0 to 5 leaves the current style unchanged.
                        if (dat[1] == "0") radioButton1.Checked = true;
                        if (dat[1] == "1") radioButton2.Checked = true;
                        if (dat[1] == "2") radioButton3.Checked = true;
                        if (dat[1] == "3") radioButton4.Checked = true;
                        if (dat[1] == "4") radioButton5.Checked = true;
                        if (dat[1] == "5") radioButton6.Checked = true;
                        // Assigning Text selects the list entry with the same name, as in reset.
                        comboBoxFontName.Text = dat[2];
                        // Size and aspect ratio are read with decimal.Parse because their boxes
                        // keep decimal places. Both are parsed with the current culture, the same
                        // culture that decimal.ToString used when saving.
                        numericUdFontSize.Value = decimal.Parse(dat[3]);
                        numericUdAspectRatio.Value = decimal.Parse(dat[4]);
                        checkFontBold.Checked = bool.Parse(dat[5]);
                        checkFontItalic.Checked = bool.Parse(dat[6]);
                        // byte.Parse throws for any value outside 0 to 255.
                        byte colorB = byte.Parse(dat[7]);
                        byte colorG = byte.Parse(dat[8]);
                        byte colorR = byte.Parse(dat[9]);
                        // The colour lives only in the button's BackColor and the token's colour
                        // bytes, so both are set here. InitTokenFromDialog does not copy colour.
                        buttonFontColor.BackColor = ColorBgra.FromBgr(colorB, colorG, colorR);
                        ((EffectPluginConfigToken)EffectToken).colorB = buttonFontColor.BackColor.B;
                        ((EffectPluginConfigToken)EffectToken).colorG = buttonFontColor.BackColor.G;
                        ((EffectPluginConfigToken)EffectToken).colorR = buttonFontColor.BackColor.R;
                        
                        checkLineSpace.Checked = bool.Parse(dat[10]);
                        // These fields use int.Parse. Their boxes have no decimal places, so a
                        // saved value such as "26" holds no decimal point.
                        numericUdLineSpace.Value = int.Parse(dat[11]);
                        checkLineHead.Checked = bool.Parse(dat[12]);
                        numericUdLineHead.Value = int.Parse(dat[13]);
                        checkPitch.Checked = bool.Parse(dat[14]);
                        numericUdpitch.Value = int.Parse(dat[15]);
                        checkPosition.Checked = bool.Parse(dat[16]);
                        numericUpDownX.Value = int.Parse(dat[17]);
                        numericUpDownY.Value = int.Parse(dat[18]);
                        numericUpDownEqual.Value = int.Parse(dat[19]);
                        // Any rotation outside -180 to 180 throws ArgumentOutOfRangeException. The
                        // number boxes above do the same when a value falls outside their ranges.
                        trackBarRotate.Value = int.Parse(dat[20]);
                        checkCanvasClear.Checked = bool.Parse(dat[21]);
                        // The text is set last, so its TextChanged refresh is the final token
                        // update of the load.
                        richTextBox.Text = dat[22];
                    }
                    else
                    {
                        // Shown only when the header does not match. No control has been changed
                        // in that case.
                        MessageBox.Show("Text+で作成したファイルを指定してください。", "エラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void checkCanvasClear_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// A drag raises both Scroll and ValueChanged, so the token is refreshed twice for each
        /// step.
        /// </summary>
        private void trackBarRotate_Scroll(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// The label shows the angle in degrees. For example, -45 gives "-45 deg".
        /// </summary>
        private void trackBarRotate_ValueChanged(object sender, EventArgs e)
        {
            labelAngle.Text = trackBarRotate.Value.ToString();
            labelAngle.Text = labelAngle.Text + " deg";
            FinishTokenUpdate();
        }

        /// <summary>
        /// If the value is already 0, ValueChanged does not fire, so this explicit call still
        /// refreshes the token.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            trackBarRotate.Value = 0;
            FinishTokenUpdate();
        }

        private void checkBoxBak_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void buttonTextClear_Click(object sender, EventArgs e)
        {
            // Setting Text to null leaves the box holding an empty string.
            richTextBox.Text = null;
            FinishTokenUpdate();
        }
    }
}
