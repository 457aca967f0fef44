using System;
using System.Threading;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.UI
{
    /// <summary>
    /// Shows the progress and the errors of a running join and lets the user cancel it.
    /// </summary>
    public class FrmProgress : Form
    {
        private IVideoJoiner joiner;
        private SynchronizationContext uiContext;

        public FrmProgress()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The token source of the running join, cancelled by the Cancel button.
        /// </summary>
        public CancellationTokenSource CancelToken { get; set; }

        /// <summary>
        /// Shows the progress and the errors the joiner reports until this form closes.
        /// Call it on the UI thread: the joiner raises its events on worker and timer threads.
        /// </summary>
        public void RegisterToEvents(IVideoJoiner videoJoiner)
        {
            this.joiner = videoJoiner;
            this.uiContext = SynchronizationContext.Current;
            this.joiner.Progress += this.Joiner_Progress;
            this.joiner.Error += this.Joiner_Error;
        }

        #region Event handling

        private void Joiner_Progress(object sender, JoinerProgressEventArgs e)
        {
            this.uiContext.Post(state => this.pbProgress.Value = e.Progress, null);
        }

        private void Joiner_Error(object sender, JoinerErrorEventArgs e)
        {
            this.uiContext.Post(state => this.lblError.Text = e.Message, null);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.CancelToken.Cancel();
            this.Close();
        }

        private void FrmProgress_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.joiner != null)
            {
                this.joiner.Progress -= this.Joiner_Progress;
                this.joiner.Error -= this.Joiner_Error;
            }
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
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lblError = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(12, 12);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(360, 23);
            this.pbProgress.TabIndex = 0;
            // 
            // lblError
            // 
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(12, 44);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(279, 30);
            this.lblError.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(297, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 83);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.pbProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Concatenando...";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmProgress_FormClosed);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Button btnCancel;
        #endregion
    }
}
