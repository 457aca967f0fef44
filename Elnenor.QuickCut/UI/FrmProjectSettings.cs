/*
 * A dialog for creating or editing a project's video, compression and timecode settings. MEF
 * exports it as a non-shared part, and the importing constructor binds each control to the
 * injected view model. A guard flag stops the drop-frame rule from running while those bindings
 * are attached. Changing the framerate, the automatic PAL/NTSC option or the Creating mode re-runs
 * that rule. OK calls Create or Update on the view model depending on the mode, then closes the
 * dialog with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Elnenor.QuickCut.Properties;
using Elnenor.QuickCut.UI.ViewModels;
using Tuple = System.Tuple;
using System.Drawing;

namespace Elnenor.QuickCut.UI
{
    /// <summary>
    /// NonShared makes MEF build a fresh dialog, with its own bindings, for each import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class FrmProjectSettings : Form
    {
        /// <summary>
        /// Assigned only in the importing constructor; every binding, the Creating property and the
        /// drop-frame rule read through it.
        /// </summary>
        private readonly IProjectSettingsViewModel viewModel;
        /// <summary>
        /// True while bindings are attached, because attaching them can raise SelectedIndexChanged
        /// and CheckedChanged; PAL_NTSC_settingUpdate does nothing while it is set.
        /// </summary>
        private bool bInitialize;

        #region "Dynamically generated controls and items

        // format: modename, width, height
        private readonly Tuple<string,int,int>[] videoModes = new []
        {
            Tuple.Create("1080p HD", 1920, 1080),
            Tuple.Create("1080p Anamorphic HD", 1440, 1080),
            Tuple.Create("1080p Anamorphic 960 HD", 1280, 1080),
            Tuple.Create("720p HD", 1280, 720),
            Tuple.Create("720p Anamorphic HD", 960, 720),
            Tuple.Create("PAL SD", 720, 576),
            Tuple.Create("PAL SD 4:3", 640, 480),

        };

        #endregion

        // We can't use dependency injection in the constructor as it is a winform
        protected FrmProjectSettings()
        {
            // Must run first, because cmsVideoModes and the other controls are created there.
            this.InitializeComponent();

            // Add video mode items to context menu
            foreach( var videoMode in this.videoModes)
            {
                var menuItem = this.cmsVideoModes.Items.Add(videoMode.Item1);
                // The item stores the whole tuple so miVideoMode_Click can read the width and
                // height back without a lookup.
                menuItem.Tag = videoMode;
                menuItem.Click += this.miVideoMode_Click;
            }
        }

        /// <summary>
        /// Chains to the protected constructor, so the controls and the video-mode menu exist
        /// before any binding is added.
        /// </summary>
        [ImportingConstructor]
        public FrmProjectSettings(IProjectSettingsViewModel viewModel): this()
        {
            this.bInitialize = true;

            this.viewModel = viewModel;

            
            // Project settings viewmodel data and property bindings
            this.cbFormat.DataSource = this.viewModel.ProjectFormats;
            // DataSource is set before SelectedItem is bound, so the view model's ProjectFormat
            // can be matched against items already in the list.
            this.cbFormat.DataBindings.Add("SelectedItem", this.viewModel, "ProjectFormat");

            // OnPropertyChanged pushes each spin change to the view model at once. This also
            // covers values set by the predefined video-mode menu, not only those set on
            // validation.
            this.nudWidth.DataBindings.Add("Value", viewModel, "Width", false, DataSourceUpdateMode.OnPropertyChanged);
            this.nudHeight.DataBindings.Add("Value", viewModel, "Height", false, DataSourceUpdateMode.OnPropertyChanged);
            
            this.cbFramerate.DataSource = this.viewModel.DefaultFramerates;
            this.cbFramerate.DataBindings.Add("SelectedItem", viewModel, "Framerate");
            
            this.cbBitrate.DataSource = this.viewModel.DefaultBitrates;
            this.cbBitrate.DataBindings.Add("SelectedItem", viewModel, "AudioBitrate");
            
            this.chkDropFrame.DataBindings.Add("Checked", viewModel, "IsDropframe");
            this.chkAutomaticPAL.DataBindings.Add("Checked", viewModel, "FirstFileDeterminesFormat", false, DataSourceUpdateMode.OnPropertyChanged);

            this.gbCustomVideoMode.DataBindings.Add(new Elnenor.QuickCut.UI.Binding.InverseBooleanBinding("Enabled", viewModel, "FirstFileDeterminesFormat"));
            this.gbCompression.DataBindings.Add(new Elnenor.QuickCut.UI.Binding.InverseBooleanBinding("Enabled", viewModel, "FirstFileDeterminesFormat"));
            this.gbProjectSettings.DataBindings.Add(new Elnenor.QuickCut.UI.Binding.InverseBooleanBinding("Enabled", viewModel, "FirstFileDeterminesFormat"));

            this.nudGopSize.DataBindings.Add("Value", viewModel, "GOPSize");

            // View bindings to viewmodel
            this.cbFormat.DataBindings.Add("Enabled", this.viewModel, "CanEdit");
            // Only the controls bound here follow CanEdit; chkDropFrame and chkAutomaticPAL are
            // not gated by it.
            this.nudWidth.DataBindings.Add("Enabled", viewModel, "CanEdit", false, DataSourceUpdateMode.OnPropertyChanged);
            this.nudHeight.DataBindings.Add("Enabled", viewModel, "CanEdit", false, DataSourceUpdateMode.OnPropertyChanged);
            this.cbBitrate.DataBindings.Add("Enabled", viewModel, "CanEdit");
            this.btnPredefined.DataBindings.Add("Enabled", viewModel, "CanEdit");
            this.nudGopSize.DataBindings.Add("Enabled", viewModel, "CanEdit");
            this.cbFramerate.DataBindings.Add("Enabled", viewModel, "CanEdit");

            // The flag is cleared before the one explicit update, so that call is not skipped and
            // the drop-frame state matches the bound framerate.
            this.bInitialize = false;

            this.PAL_NTSC_settingUpdate();
        }

        public bool Creating
        {
            get { return this.viewModel.Mode == ProjectSettingsViewMode.Create; }
            // The setter re-runs the drop-frame rule because its result depends on the mode being
            // Create.
            set { this.viewModel.Mode = value ? ProjectSettingsViewMode.Create : ProjectSettingsViewMode.Edit ; this.PAL_NTSC_settingUpdate(); }
        }

        private void PAL_NTSC_settingUpdate()
        {
            // SelectedIndex is -1 when no framerate is selected, and then the rule is not applied.
            if (!this.bInitialize && this.cbFramerate.SelectedIndex > -1)
            {
                // An unboxing cast, so the items in DefaultFramerates must be boxed doubles.
                var fps = (double) this.cbFramerate.SelectedItem;

                // For example, a rate that IsNTSCFrameRate accepts enables drop frame. A rate it
                // rejects disables drop frame in Edit mode, but enables it in Create mode when
                // automatic PAL/NTSC is checked.
                this.chkDropFrame.Enabled = Utils.CasTimeCalculator.IsNTSCFrameRate(fps) || (viewModel.Mode == ProjectSettingsViewMode.Create && this.chkAutomaticPAL.Checked);    // PAL -> no dropframe, NTSC -> dropframe

                // A checked box that has just been disabled is cleared, so the disabled state
                // cannot keep drop frame on.
                if (this.chkDropFrame.Checked && !this.chkDropFrame.Enabled)
                {
                    this.chkDropFrame.Checked = false;
                }
            }
        }

        #region Event handling

        private void miVideoMode_Click(object sender, EventArgs e)
        {
            // The 'as' cast gives null for any item whose Tag is not a video-mode tuple, and the
            // click is then ignored.
            var videoMode = ((ToolStripItem)sender).Tag as Tuple<string, int, int>;

            if (videoMode != null)
            {
                // NumericUpDown.Value throws when given a number outside Minimum..Maximum
                // (50..999999999 here); every entry in videoModes falls inside that range.
                this.nudWidth.Value = videoMode.Item2; // width
                this.nudHeight.Value = videoMode.Item3; // height 
            }
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.Creating)
            {
                // Creating reads the view model's Mode, so the choice between Create and Update
                // follows the last mode that was set.
                this.viewModel.Create();
            }else
            {
                this.viewModel.Update();
            }

            
            // Setting DialogResult before Close gives a ShowDialog caller OK only after Create or
            // Update has returned without throwing.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnPredefined_Click(object sender, EventArgs e)
        {
            // Location is in the parent's client coordinates, so it is converted to screen
            // coordinates. The menu then opens at the button's right edge, level with its top.
            var pt = this.btnPredefined.Parent.PointToScreen(this.btnPredefined.Location);
            this.cmsVideoModes.Show(pt + new Size(this.btnPredefined.Width, 0));
        }

        private void cbFramerate_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.PAL_NTSC_settingUpdate();
        }

        private void chkAutomaticPAL_CheckedChanged(object sender, EventArgs e)
        {
            this.PAL_NTSC_settingUpdate();
        }
        #endregion


        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the context menu strip, which is created with this container.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbCustomVideoMode = new System.Windows.Forms.GroupBox();
            this.btnPredefined = new System.Windows.Forms.Button();
            this.cbFramerate = new System.Windows.Forms.ComboBox();
            this.nudHeight = new System.Windows.Forms.NumericUpDown();
            this.nudWidth = new System.Windows.Forms.NumericUpDown();
            this.lblFramerate = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.chkDropFrame = new System.Windows.Forms.CheckBox();
            this.lblTimecodeMode = new System.Windows.Forms.Label();
            this.lblFormat = new System.Windows.Forms.Label();
            this.gbCompression = new System.Windows.Forms.GroupBox();
            this.cbBitrate = new System.Windows.Forms.ComboBox();
            this.lblGopSize = new System.Windows.Forms.Label();
            this.nudGopSize = new System.Windows.Forms.NumericUpDown();
            this.lblBitrate = new System.Windows.Forms.Label();
            this.gbProjectSettings = new System.Windows.Forms.GroupBox();
            this.cbFormat = new System.Windows.Forms.ComboBox();
            this.cmsVideoModes = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.chkAutomaticPAL = new System.Windows.Forms.CheckBox();
            this.gbTimecode = new System.Windows.Forms.GroupBox();
            this.gbCustomVideoMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
            this.gbCompression.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudGopSize)).BeginInit();
            this.gbProjectSettings.SuspendLayout();
            this.gbTimecode.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(335, 348);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(416, 348);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // gbCustomVideoMode
            // 
            this.gbCustomVideoMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCustomVideoMode.Controls.Add(this.btnPredefined);
            this.gbCustomVideoMode.Controls.Add(this.cbFramerate);
            this.gbCustomVideoMode.Controls.Add(this.nudHeight);
            this.gbCustomVideoMode.Controls.Add(this.nudWidth);
            this.gbCustomVideoMode.Controls.Add(this.lblFramerate);
            this.gbCustomVideoMode.Controls.Add(this.lblHeight);
            this.gbCustomVideoMode.Controls.Add(this.lblWidth);
            this.gbCustomVideoMode.Location = new System.Drawing.Point(12, 96);
            this.gbCustomVideoMode.Name = "gbCustomVideoMode";
            this.gbCustomVideoMode.Size = new System.Drawing.Size(479, 81);
            this.gbCustomVideoMode.TabIndex = 2;
            this.gbCustomVideoMode.TabStop = false;
            this.gbCustomVideoMode.Text = "Custom video mode";
            // 
            // btnPredefined
            // 
            this.btnPredefined.Location = new System.Drawing.Point(283, 14);
            this.btnPredefined.Name = "btnPredefined";
            this.btnPredefined.Size = new System.Drawing.Size(75, 23);
            this.btnPredefined.TabIndex = 2;
            this.btnPredefined.Text = "Predefined...";
            this.btnPredefined.UseVisualStyleBackColor = true;
            this.btnPredefined.Click += new System.EventHandler(this.btnPredefined_Click);
            // 
            // cbFramerate
            // 
            this.cbFramerate.FormattingEnabled = true;
            this.cbFramerate.Location = new System.Drawing.Point(99, 44);
            this.cbFramerate.Name = "cbFramerate";
            this.cbFramerate.Size = new System.Drawing.Size(107, 21);
            this.cbFramerate.TabIndex = 3;
            this.cbFramerate.SelectedIndexChanged += new System.EventHandler(this.cbFramerate_SelectedIndexChanged);
            // 
            // nudHeight
            // 
            this.nudHeight.Location = new System.Drawing.Point(213, 17);
            this.nudHeight.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.nudHeight.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudHeight.Name = "nudHeight";
            this.nudHeight.Size = new System.Drawing.Size(64, 20);
            this.nudHeight.TabIndex = 1;
            this.nudHeight.Value = new decimal(new int[] {
            1080,
            0,
            0,
            0});
            // 
            // nudWidth
            // 
            this.nudWidth.Location = new System.Drawing.Point(98, 17);
            this.nudWidth.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.nudWidth.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudWidth.Name = "nudWidth";
            this.nudWidth.Size = new System.Drawing.Size(64, 20);
            this.nudWidth.TabIndex = 0;
            this.nudWidth.Value = new decimal(new int[] {
            1920,
            0,
            0,
            0});
            // 
            // lblFramerate
            // 
            this.lblFramerate.AutoSize = true;
            this.lblFramerate.Location = new System.Drawing.Point(6, 47);
            this.lblFramerate.Name = "lblFramerate";
            this.lblFramerate.Size = new System.Drawing.Size(57, 13);
            this.lblFramerate.TabIndex = 2;
            this.lblFramerate.Text = "Framerate:";
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(168, 19);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(38, 13);
            this.lblHeight.TabIndex = 1;
            this.lblHeight.Text = "Height";
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(6, 19);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(35, 13);
            this.lblWidth.TabIndex = 1;
            this.lblWidth.Text = "Width";
            // 
            // chkDropFrame
            // 
            this.chkDropFrame.AutoSize = true;
            this.chkDropFrame.Location = new System.Drawing.Point(98, 25);
            this.chkDropFrame.Name = "chkDropFrame";
            this.chkDropFrame.Size = new System.Drawing.Size(78, 17);
            this.chkDropFrame.TabIndex = 4;
            this.chkDropFrame.Text = "Drop Frame";
            this.chkDropFrame.UseVisualStyleBackColor = true;
            // 
            // lblTimecodeMode
            // 
            this.lblTimecodeMode.AutoSize = true;
            this.lblTimecodeMode.Location = new System.Drawing.Point(6, 26);
            this.lblTimecodeMode.Name = "lblTimecodeMode";
            this.lblTimecodeMode.Size = new System.Drawing.Size(84, 13);
            this.lblTimecodeMode.TabIndex = 2;
            this.lblTimecodeMode.Text = "Timecode Mode";
            // 
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Location = new System.Drawing.Point(6, 23);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(39, 13);
            this.lblFormat.TabIndex = 0;
            this.lblFormat.Text = "Format";
            // 
            // gbCompression
            // 
            this.gbCompression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCompression.Controls.Add(this.cbBitrate);
            this.gbCompression.Controls.Add(this.lblGopSize);
            this.gbCompression.Controls.Add(this.nudGopSize);
            this.gbCompression.Controls.Add(this.lblBitrate);
            this.gbCompression.Location = new System.Drawing.Point(12, 183);
            this.gbCompression.Name = "gbCompression";
            this.gbCompression.Size = new System.Drawing.Size(479, 92);
            this.gbCompression.TabIndex = 3;
            this.gbCompression.TabStop = false;
            this.gbCompression.Text = "Compression and GOP";
            // 
            // cbBitrate
            // 
            this.cbBitrate.FormattingEnabled = true;
            this.cbBitrate.Location = new System.Drawing.Point(82, 19);
            this.cbBitrate.Name = "cbBitrate";
            this.cbBitrate.Size = new System.Drawing.Size(107, 21);
            this.cbBitrate.TabIndex = 0;
            // 
            // lblGopSize
            // 
            this.lblGopSize.AutoSize = true;
            this.lblGopSize.Location = new System.Drawing.Point(6, 50);
            this.lblGopSize.Name = "lblGopSize";
            this.lblGopSize.Size = new System.Drawing.Size(51, 13);
            this.lblGopSize.TabIndex = 2;
            this.lblGopSize.Text = "GOP size";
            // 
            // nudGopSize
            // 
            this.nudGopSize.Location = new System.Drawing.Point(82, 48);
            this.nudGopSize.Name = "nudGopSize";
            this.nudGopSize.Size = new System.Drawing.Size(64, 20);
            this.nudGopSize.TabIndex = 1;
            // 
            // lblBitrate
            // 
            this.lblBitrate.AutoSize = true;
            this.lblBitrate.Location = new System.Drawing.Point(6, 22);
            this.lblBitrate.Name = "lblBitrate";
            this.lblBitrate.Size = new System.Drawing.Size(37, 13);
            this.lblBitrate.TabIndex = 2;
            this.lblBitrate.Text = "Bitrate";
            // 
            // gbProjectSettings
            // 
            this.gbProjectSettings.Controls.Add(this.cbFormat);
            this.gbProjectSettings.Controls.Add(this.lblFormat);
            this.gbProjectSettings.Location = new System.Drawing.Point(12, 35);
            this.gbProjectSettings.Name = "gbProjectSettings";
            this.gbProjectSettings.Size = new System.Drawing.Size(479, 55);
            this.gbProjectSettings.TabIndex = 1;
            this.gbProjectSettings.TabStop = false;
            this.gbProjectSettings.Text = "Project settings";
            // 
            // cbFormat
            // 
            this.cbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFormat.FormattingEnabled = true;
            this.cbFormat.Location = new System.Drawing.Point(99, 20);
            this.cbFormat.Name = "cbFormat";
            this.cbFormat.Size = new System.Drawing.Size(189, 21);
            this.cbFormat.TabIndex = 0;
            // 
            // cmsVideoModes
            // 
            this.cmsVideoModes.Name = "cmsVideoModes";
            this.cmsVideoModes.ShowImageMargin = false;
            this.cmsVideoModes.Size = new System.Drawing.Size(36, 4);
            // 
            // chkAutomaticPAL
            // 
            this.chkAutomaticPAL.AutoSize = true;
            this.chkAutomaticPAL.Location = new System.Drawing.Point(12, 12);
            this.chkAutomaticPAL.Name = "chkAutomaticPAL";
            this.chkAutomaticPAL.Size = new System.Drawing.Size(233, 17);
            this.chkAutomaticPAL.TabIndex = 0;
            this.chkAutomaticPAL.Text = "Automatically set PAL/NTSC based on framerate";
            this.chkAutomaticPAL.UseVisualStyleBackColor = true;
            this.chkAutomaticPAL.CheckedChanged += new System.EventHandler(this.chkAutomaticPAL_CheckedChanged);
            // 
            // gbTimecode
            // 
            this.gbTimecode.Controls.Add(this.chkDropFrame);
            this.gbTimecode.Controls.Add(this.lblTimecodeMode);
            this.gbTimecode.Location = new System.Drawing.Point(12, 281);
            this.gbTimecode.Name = "gbTimecode";
            this.gbTimecode.Size = new System.Drawing.Size(479, 55);
            this.gbTimecode.TabIndex = 4;
            this.gbTimecode.TabStop = false;
            this.gbTimecode.Text = "Project settings";
            // 
            // FrmProjectSettings
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(503, 383);
            this.Controls.Add(this.chkAutomaticPAL);
            this.Controls.Add(this.gbTimecode);
            this.Controls.Add(this.gbProjectSettings);
            this.Controls.Add(this.gbCompression);
            this.Controls.Add(this.gbCustomVideoMode);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmProjectSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Properties";
            this.gbCustomVideoMode.ResumeLayout(false);
            this.gbCustomVideoMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
            this.gbCompression.ResumeLayout(false);
            this.gbCompression.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudGopSize)).EndInit();
            this.gbProjectSettings.ResumeLayout(false);
            this.gbProjectSettings.PerformLayout();
            this.gbTimecode.ResumeLayout(false);
            this.gbTimecode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbCustomVideoMode;
        private System.Windows.Forms.NumericUpDown nudHeight;
        private System.Windows.Forms.NumericUpDown nudWidth;
        private System.Windows.Forms.Label lblFramerate;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.ComboBox cbFramerate;
        private System.Windows.Forms.GroupBox gbCompression;
        private System.Windows.Forms.ComboBox cbBitrate;
        private System.Windows.Forms.Label lblGopSize;
        private System.Windows.Forms.NumericUpDown nudGopSize;
        private System.Windows.Forms.Label lblBitrate;
        private System.Windows.Forms.Label lblTimecodeMode;
        private System.Windows.Forms.GroupBox gbProjectSettings;
        private System.Windows.Forms.ComboBox cbFormat;
        private System.Windows.Forms.Button btnPredefined;
        private System.Windows.Forms.ContextMenuStrip cmsVideoModes;
        private System.Windows.Forms.CheckBox chkAutomaticPAL;
        private System.Windows.Forms.CheckBox chkDropFrame;
        private System.Windows.Forms.GroupBox gbTimecode;
        #endregion

    }
}
