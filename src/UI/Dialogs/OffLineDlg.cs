/*
 * Runs the offline licence activation dialog. On load it replaces the designer's fixed English
 * texts with UiStrings values and shows the machine name as the read-only machine ID. Every edit
 * in the key box writes the key into the shared licence object and checks it again. The dialog
 * beeps and closes as soon as the licence is valid, and the link sends a help command to Rhino.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

using EvroTra.Licensing; 



namespace EvroTra.UI.Dialogs {
  public class OffLineDlg : Form {
    #region _Fields_

    IContainer components;

    private TextBoxX txtKey;
    private  TextBoxX txtMachine;
    private LabelX lblMachine;
    private LabelX lblKey;
    private LinkLabel linkLabel1;

    #endregion

    #region _Constructors_

    public OffLineDlg() {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region _Methods_

    private void InitializeComponent() {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(OffLineDlg));
      this.txtKey = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.txtMachine = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.lblKey = new DevComponents.DotNetBar.LabelX();
      this.lblMachine = new DevComponents.DotNetBar.LabelX();
      this.linkLabel1 = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // txtKey
      // 
      this.txtKey.Border.Class = "TextBoxBorder";
      this.txtKey.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.txtKey.Location = new System.Drawing.Point(127, 39);
      this.txtKey.Name = "txtKey";
      this.txtKey.Size = new System.Drawing.Size(264, 20);
      this.txtKey.TabIndex = 13;
      this.txtKey.WatermarkText = UiStrings.Please_type_your_Computer_Key;
      this.txtKey.TextChanged += new System.EventHandler(this.txtKey_TextChanged);
      // 
      // txtMachine
      // 
      this.txtMachine.Border.Class = "TextBoxBorder";
      this.txtMachine.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.txtMachine.Enabled = false;
      this.txtMachine.Location = new System.Drawing.Point(127, 13);
      this.txtMachine.Name = "txtMachine";
      this.txtMachine.Size = new System.Drawing.Size(264, 20);
      this.txtMachine.TabIndex = 12;
      // 
      // lblKey
      // 
      this.lblKey.BackColor = System.Drawing.Color.Transparent;
      this.lblKey.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.lblKey.Location = new System.Drawing.Point(12, 38);
      this.lblKey.Name = "lblKey";
      this.lblKey.Size = new System.Drawing.Size(75, 20);
      this.lblKey.TabIndex = 14;
      this.lblKey.Text = "Computer Key";
      // 
      // lblMachine
      // 
      this.lblMachine.BackColor = System.Drawing.Color.Transparent;
      this.lblMachine.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.lblMachine.Location = new System.Drawing.Point(12, 12);
      this.lblMachine.Name = "lblMachine";
      this.lblMachine.Size = new System.Drawing.Size(75, 20);
      this.lblMachine.TabIndex = 11;
      this.lblMachine.Text = "Machine ID";
      // 
      // linkLabel1
      // 
      this.linkLabel1.Location = new System.Drawing.Point(12, 65);
      this.linkLabel1.Name = "linkLabel1";
      this.linkLabel1.Size = new System.Drawing.Size(379, 23);
      this.linkLabel1.TabIndex = 15;
      this.linkLabel1.TabStop = true;
      this.linkLabel1.Text = "Where I can find my Computer Key?";
      this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
      // 
      // OffLineDlg
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(400, 95);
      this.Controls.Add(this.linkLabel1);
      this.Controls.Add(this.txtKey);
      this.Controls.Add(this.txtMachine);
      this.Controls.Add(this.lblKey);
      this.Controls.Add(this.lblMachine);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "OffLineDlg";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Offline Activation";
      this.Load += new System.EventHandler(this.OffLineDlg_Load);
      this.ResumeLayout(false);

    }


    /// <summary>
    /// Runs on every keystroke, so partial keys are checked too; an invalid key leaves the dialog
    /// open, waiting for more input.
    /// </summary>
    private void txtKey_TextChanged(object sender, EventArgs e) {
      string key = txtKey.Text;
      LicenseState.MyLicense.ComputerKey = key;
      string msg = LicenseState.MyLicense.CheckLicense();

      if (LicenseState.MyLicense.IsValid()) {
        SystemSounds.Beep.Play();
        Close();
      }
    }

    /// <summary>
    /// Runs after InitializeComponent, so these localised texts replace the literal labels set
    /// there.
    /// </summary>
    private void OffLineDlg_Load(object sender, EventArgs e) {
      this.Text = UiStrings.Offline_Activation;
      lblMachine.Text = UiStrings.Machine_ID;
      lblKey.Text = UiStrings.Computer_Key;
      txtKey.WatermarkText = UiStrings.Please_type_your_Computer_Key;
      linkLabel1.Text = UiStrings.Where_I_can_find_my_Computer_Key;
      // txtMachine is disabled, so the user can read and copy this value by eye but cannot edit
      // it.
      txtMachine.Text = System.Environment.MachineName;
    }

    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      // Sends a _Help command through Rhino's script runner with echo on.
      bool result = Rhino.RhinoApp.RunScript("_Help http://www.manusoft.net", true);
    }

    #endregion

  }
}
