/*
 * Shows the crash report: the plug-in's version, the licence's user data, the last commands and the exception.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvroTra.UI.CrashReport
{
    /// <summary>
    /// Holds a read-only, unwrapped text box with both scroll bars and a Close button, both
    /// anchored so they follow the window when it is resized.
    /// </summary>
    public class CrashDlg : Form
    {
        private IContainer components;
        private TextBox txtReport;
        private Button btnClose;

        public CrashDlg(string version, string user, string email, string company, string country,
            string lastCommands, string exception)
        {
            InitializeComponent();
            // The lines are joined with Environment.NewLine because a multiline TextBox breaks
            // lines at CRLF; the exception text goes last, on its own lines.
            txtReport.Text = string.Join(Environment.NewLine, new[]
            {
                "Version: " + version,
                "User: " + user,
                "Email: " + email,
                "Company: " + company,
                "Country: " + country,
                "Last commands: " + lastCommands,
                "Exception:",
                exception
            });
        }

        /// <summary>
        /// Only the components container is disposed here; the child controls are disposed with the
        /// form in base.Dispose.
        /// </summary>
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
            this.txtReport = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtReport
            // 
            this.txtReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReport.Location = new System.Drawing.Point(12, 12);
            this.txtReport.Multiline = true;
            this.txtReport.Name = "txtReport";
            this.txtReport.ReadOnly = true;
            this.txtReport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtReport.Size = new System.Drawing.Size(460, 250);
            this.txtReport.TabIndex = 0;
            this.txtReport.WordWrap = false;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(397, 270);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // CrashDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 301);
            this.Controls.Add(this.txtReport);
            this.Controls.Add(this.btnClose);
            this.Name = "CrashDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Crash Report";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// After ShowDialog, Close only hides the form; shown modelessly, it also disposes it.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
