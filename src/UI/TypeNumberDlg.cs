/*
 * A small tool window that lets the user type a number for a viewport handle. It opens with the
 * handle's current value; OK (or Enter) takes the typed number into num and closes, Cancel (or
 * Escape) closes and leaves num at the value it opened with.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace EvroTra.UI
{
    public class TypeNumberDlg : Form
    {
        private TextBox textBoxNumber;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// The number the dialog hands back.
        /// </summary>
        public double num;

        public TypeNumberDlg(double initial)
        {
            InitializeComponent();
            num = initial;
            // Written with the current culture so that the TryParse in buttonOk_Click, which reads
            // with the same culture, accepts the untouched text.
            textBoxNumber.Text = initial.ToString(CultureInfo.CurrentCulture);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            double value;
            // Text that does not parse, such as an empty box or "1.5" under a culture whose
            // decimal mark is a comma (Float allows no group separators), leaves num unchanged.
            if (double.TryParse(textBoxNumber.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                num = value;
            // Close runs even when parsing failed, so OK on bad text leaves num as Cancel would.
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.textBoxNumber = new TextBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // textBoxNumber
            // 
            this.textBoxNumber.Location = new System.Drawing.Point(6, 6);
            this.textBoxNumber.Name = "textBoxNumber";
            this.textBoxNumber.Size = new System.Drawing.Size(90, 20);
            this.textBoxNumber.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(102, 5);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(40, 22);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(146, 5);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(50, 22);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // TypeNumberDlg
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(202, 32);
            this.Controls.Add(this.textBoxNumber);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "TypeNumberDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Value";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
