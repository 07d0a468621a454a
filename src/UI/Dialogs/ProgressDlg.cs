/*
 * A small fixed tool window, always on top and centred on screen, that holds a single progress bar
 * which callers advance through SetProgressValue while longer work runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvroTra.UI.Dialogs
{
    public class ProgressDlg : Form
    {
        private IContainer components;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
        public ProgressDlg()
        {
            InitializeComponent();
        }

        private void ProgressDlg_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Refresh forces an immediate repaint, so the new value shows even if the caller keeps the
        /// UI thread busy between updates.
        /// </summary>
        public void SetProgressValue(int value)
        {
            progressBarX1.Value = value;
            this.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.SuspendLayout();
            // 
            // progressBarX1
            // 
            this.progressBarX1.BackgroundStyle.Class = "";
            this.progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBarX1.Location = new System.Drawing.Point(6, 5);
            this.progressBarX1.Name = "progressBarX1";
            this.progressBarX1.Size = new System.Drawing.Size(333, 23);
            this.progressBarX1.TabIndex = 0;
            this.progressBarX1.Text = "progressBarX1";
            // 
            // ProgressDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(346, 34);
            this.Controls.Add(this.progressBarX1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ProgressDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Generating Jewel Maker";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ProgressDlg_Load);
            this.ResumeLayout(false);

        }
    }
}
