using EvroTra.Licensing;

namespace EvroTra.UI.Dialogs
{
  partial class LicenseSetupDlg
  {
    /// <summary>
    /// Creates the controls of the three steps, lays them out one group under the other and wires their events.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
      this.grpLicenseType = new DevComponents.DotNetBar.Controls.GroupPanel();
      this.rbtnTrial = new System.Windows.Forms.RadioButton();
      this.rbtnBeta = new System.Windows.Forms.RadioButton();
      this.rbtnProductKey = new System.Windows.Forms.RadioButton();
      this.labelX6 = new DevComponents.DotNetBar.LabelX();
      this.txtEnterProductKey = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.grpUserInformation = new DevComponents.DotNetBar.Controls.GroupPanel();
      this.labelX9 = new DevComponents.DotNetBar.LabelX();
      this.labelX5 = new DevComponents.DotNetBar.LabelX();
      this.tbxName = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.labelX4 = new DevComponents.DotNetBar.LabelX();
      this.tbxCompany = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.labelX3 = new DevComponents.DotNetBar.LabelX();
      this.tbxEmail = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.labelX8 = new DevComponents.DotNetBar.LabelX();
      this.tbxPhone = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.labelX2 = new DevComponents.DotNetBar.LabelX();
      this.cbxCountry = new DevComponents.DotNetBar.Controls.ComboBoxEx();
      this.comboItem1 = new DevComponents.Editors.ComboItem();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.grpActivation = new DevComponents.DotNetBar.Controls.GroupPanel();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.labelX7 = new DevComponents.DotNetBar.LabelX();
      this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
      this.btnValidateOnline = new DevComponents.DotNetBar.ButtonX();
      this.btnOffLineActivation = new DevComponents.DotNetBar.ButtonX();
      this.btnBuyNow = new DevComponents.DotNetBar.ButtonX();
      this.btnValidate = new DevComponents.DotNetBar.ButtonX();
      this.btnCancel = new DevComponents.DotNetBar.ButtonX();
      this.superValidator1 = new DevComponents.DotNetBar.Validator.SuperValidator();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
      this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
      this.regularExpressionValidator1 = new DevComponents.DotNetBar.Validator.RegularExpressionValidator();
      this.grpLicenseType.SuspendLayout();
      this.grpUserInformation.SuspendLayout();
      this.grpActivation.SuspendLayout();
      this.SuspendLayout();
      // 
      // grpLicenseType
      // 
      this.grpLicenseType.Controls.Add(this.rbtnTrial);
      this.grpLicenseType.Controls.Add(this.rbtnBeta);
      this.grpLicenseType.Controls.Add(this.rbtnProductKey);
      this.grpLicenseType.Controls.Add(this.labelX6);
      this.grpLicenseType.Controls.Add(this.txtEnterProductKey);
      this.grpLicenseType.Controls.Add(this.pictureBox1);
      this.grpLicenseType.Location = new System.Drawing.Point(12, 8);
      this.grpLicenseType.Name = "grpLicenseType";
      this.grpLicenseType.Size = new System.Drawing.Size(396, 120);
      this.grpLicenseType.TabIndex = 0;
      this.grpLicenseType.TabStop = false;
      this.grpLicenseType.Text = "Step 1 - Select license type";
      // 
      // rbtnTrial
      // 
      this.rbtnTrial.Location = new System.Drawing.Point(10, 18);
      this.rbtnTrial.Name = "rbtnTrial";
      this.rbtnTrial.Size = new System.Drawing.Size(300, 20);
      this.rbtnTrial.TabIndex = 0;
      this.rbtnTrial.Text = "Trial License";
      this.rbtnTrial.CheckedChanged += new System.EventHandler(this.OnRadioOptionEval);
      // 
      // rbtnBeta
      // 
      this.rbtnBeta.Location = new System.Drawing.Point(10, 41);
      this.rbtnBeta.Name = "rbtnBeta";
      this.rbtnBeta.Size = new System.Drawing.Size(300, 20);
      this.rbtnBeta.TabIndex = 1;
      this.rbtnBeta.Text = "Beta License";
      this.rbtnBeta.CheckedChanged += new System.EventHandler(this.OnLicenseTypeCheckedChanged);
      // 
      // rbtnProductKey
      // 
      this.rbtnProductKey.Location = new System.Drawing.Point(10, 64);
      this.rbtnProductKey.Name = "rbtnProductKey";
      this.rbtnProductKey.Size = new System.Drawing.Size(300, 20);
      this.rbtnProductKey.TabIndex = 2;
      this.rbtnProductKey.Text = "I have my Product Key";
      this.rbtnProductKey.CheckedChanged += new System.EventHandler(this.OnRadioOptionEvent);
      // 
      // labelX6
      // 
      this.labelX6.BackColor = System.Drawing.Color.Transparent;
      this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX6.Location = new System.Drawing.Point(10, 90);
      this.labelX6.Name = "labelX6";
      this.labelX6.Size = new System.Drawing.Size(75, 20);
      this.labelX6.TabIndex = 3;
      this.labelX6.Text = "Product Key";
      // 
      // txtEnterProductKey
      // 
      this.txtEnterProductKey.Border.Class = "TextBoxBorder";
      this.txtEnterProductKey.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.txtEnterProductKey.Location = new System.Drawing.Point(90, 90);
      this.txtEnterProductKey.Name = "txtEnterProductKey";
      this.txtEnterProductKey.Size = new System.Drawing.Size(250, 20);
      this.txtEnterProductKey.TabIndex = 4;
      this.txtEnterProductKey.TextChanged += new System.EventHandler(this.OnProductKeyChanged);
      // 
      // pictureBox1
      // 
      this.pictureBox1.Location = new System.Drawing.Point(350, 92);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(16, 16);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox1.TabIndex = 5;
      this.pictureBox1.TabStop = false;
      // 
      // grpUserInformation
      // 
      this.grpUserInformation.Controls.Add(this.labelX9);
      this.grpUserInformation.Controls.Add(this.labelX5);
      this.grpUserInformation.Controls.Add(this.tbxName);
      this.grpUserInformation.Controls.Add(this.labelX4);
      this.grpUserInformation.Controls.Add(this.tbxCompany);
      this.grpUserInformation.Controls.Add(this.labelX3);
      this.grpUserInformation.Controls.Add(this.tbxEmail);
      this.grpUserInformation.Controls.Add(this.labelX8);
      this.grpUserInformation.Controls.Add(this.tbxPhone);
      this.grpUserInformation.Controls.Add(this.labelX2);
      this.grpUserInformation.Controls.Add(this.cbxCountry);
      this.grpUserInformation.Controls.Add(this.pictureBox2);
      this.grpUserInformation.Location = new System.Drawing.Point(12, 134);
      this.grpUserInformation.Name = "grpUserInformation";
      this.grpUserInformation.Size = new System.Drawing.Size(396, 170);
      this.grpUserInformation.TabIndex = 1;
      this.grpUserInformation.TabStop = false;
      this.grpUserInformation.Text = "Step 2 - User Information";
      // 
      // labelX9
      // 
      this.labelX9.BackColor = System.Drawing.Color.Transparent;
      this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX9.Location = new System.Drawing.Point(10, 18);
      this.labelX9.Name = "labelX9";
      this.labelX9.Size = new System.Drawing.Size(370, 20);
      this.labelX9.TabIndex = 0;
      this.labelX9.Text = "Please fill in the contact form";
      // 
      // labelX5
      // 
      this.labelX5.BackColor = System.Drawing.Color.Transparent;
      this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX5.Location = new System.Drawing.Point(10, 42);
      this.labelX5.Name = "labelX5";
      this.labelX5.Size = new System.Drawing.Size(75, 20);
      this.labelX5.TabIndex = 1;
      this.labelX5.Text = "Name";
      // 
      // tbxName
      // 
      this.tbxName.Border.Class = "TextBoxBorder";
      this.tbxName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.tbxName.Location = new System.Drawing.Point(90, 42);
      this.tbxName.Name = "tbxName";
      this.tbxName.Size = new System.Drawing.Size(250, 20);
      this.tbxName.TabIndex = 2;
      this.tbxName.TextChanged += new System.EventHandler(this.OnTextNameTextChanged);
      this.tbxName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownFocusNext1);
      // 
      // labelX4
      // 
      this.labelX4.BackColor = System.Drawing.Color.Transparent;
      this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX4.Location = new System.Drawing.Point(10, 66);
      this.labelX4.Name = "labelX4";
      this.labelX4.Size = new System.Drawing.Size(75, 20);
      this.labelX4.TabIndex = 3;
      this.labelX4.Text = "Company";
      // 
      // tbxCompany
      // 
      this.tbxCompany.Border.Class = "TextBoxBorder";
      this.tbxCompany.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.tbxCompany.Location = new System.Drawing.Point(90, 66);
      this.tbxCompany.Name = "tbxCompany";
      this.tbxCompany.Size = new System.Drawing.Size(250, 20);
      this.tbxCompany.TabIndex = 4;
      this.tbxCompany.TextChanged += new System.EventHandler(this.OnTextCompanyTextChanged);
      this.tbxCompany.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownFocusNext2);
      // 
      // labelX3
      // 
      this.labelX3.BackColor = System.Drawing.Color.Transparent;
      this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX3.Location = new System.Drawing.Point(10, 90);
      this.labelX3.Name = "labelX3";
      this.labelX3.Size = new System.Drawing.Size(75, 20);
      this.labelX3.TabIndex = 5;
      this.labelX3.Text = "Email";
      // 
      // tbxEmail
      // 
      this.tbxEmail.Border.Class = "TextBoxBorder";
      this.tbxEmail.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.tbxEmail.Location = new System.Drawing.Point(90, 90);
      this.tbxEmail.Name = "tbxEmail";
      this.tbxEmail.Size = new System.Drawing.Size(250, 20);
      this.tbxEmail.TabIndex = 6;
      this.tbxEmail.TextChanged += new System.EventHandler(this.OnEmailTextChanged);
      this.tbxEmail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownFocusNext3);
      // 
      // labelX8
      // 
      this.labelX8.BackColor = System.Drawing.Color.Transparent;
      this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX8.Location = new System.Drawing.Point(10, 114);
      this.labelX8.Name = "labelX8";
      this.labelX8.Size = new System.Drawing.Size(75, 20);
      this.labelX8.TabIndex = 7;
      this.labelX8.Text = "Phone";
      // 
      // tbxPhone
      // 
      this.tbxPhone.Border.Class = "TextBoxBorder";
      this.tbxPhone.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.tbxPhone.Location = new System.Drawing.Point(90, 114);
      this.tbxPhone.Name = "tbxPhone";
      this.tbxPhone.Size = new System.Drawing.Size(250, 20);
      this.tbxPhone.TabIndex = 8;
      this.tbxPhone.TextChanged += new System.EventHandler(this.OnPhoneTextChanged);
      this.tbxPhone.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownFocusCountry);
      // 
      // labelX2
      // 
      this.labelX2.BackColor = System.Drawing.Color.Transparent;
      this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX2.Location = new System.Drawing.Point(10, 138);
      this.labelX2.Name = "labelX2";
      this.labelX2.Size = new System.Drawing.Size(75, 20);
      this.labelX2.TabIndex = 9;
      this.labelX2.Text = "Country";
      // 
      // cbxCountry
      // 
      this.cbxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxCountry.Location = new System.Drawing.Point(90, 138);
      this.cbxCountry.Name = "cbxCountry";
      this.cbxCountry.Size = new System.Drawing.Size(250, 21);
      this.cbxCountry.TabIndex = 10;
      this.cbxCountry.SelectedIndexChanged += new System.EventHandler(this.OnCountryChanged);
      this.FillCountryList();
      // 
      // pictureBox2
      // 
      this.pictureBox2.Location = new System.Drawing.Point(350, 140);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(16, 16);
      this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox2.TabIndex = 11;
      this.pictureBox2.TabStop = false;
      // 
      // grpActivation
      // 
      this.grpActivation.Controls.Add(this.pictureBox3);
      this.grpActivation.Controls.Add(this.labelX7);
      this.grpActivation.Controls.Add(this.progressBarX1);
      this.grpActivation.Controls.Add(this.btnValidateOnline);
      this.grpActivation.Controls.Add(this.btnOffLineActivation);
      this.grpActivation.Location = new System.Drawing.Point(12, 310);
      this.grpActivation.Name = "grpActivation";
      this.grpActivation.Size = new System.Drawing.Size(396, 85);
      this.grpActivation.TabIndex = 2;
      this.grpActivation.TabStop = false;
      this.grpActivation.Text = "Step 3 Activation";
      // 
      // pictureBox3
      // 
      this.pictureBox3.Location = new System.Drawing.Point(8, 22);
      this.pictureBox3.Name = "pictureBox3";
      this.pictureBox3.Size = new System.Drawing.Size(16, 16);
      this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox3.TabIndex = 0;
      this.pictureBox3.TabStop = false;
      // 
      // labelX7
      // 
      this.labelX7.BackColor = System.Drawing.Color.Transparent;
      this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelX7.Location = new System.Drawing.Point(28, 18);
      this.labelX7.Name = "labelX7";
      this.labelX7.Size = new System.Drawing.Size(260, 53);
      this.labelX7.TabIndex = 1;
      // 
      // progressBarX1
      // 
      this.progressBarX1.BackgroundStyle.Class = "";
      this.progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.progressBarX1.Location = new System.Drawing.Point(28, 18);
      this.progressBarX1.Name = "progressBarX1";
      this.progressBarX1.Size = new System.Drawing.Size(260, 23);
      this.progressBarX1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
      this.progressBarX1.TabIndex = 2;
      this.progressBarX1.Visible = false;
      // 
      // btnValidateOnline
      // 
      this.btnValidateOnline.Location = new System.Drawing.Point(292, 18);
      this.btnValidateOnline.Name = "btnValidateOnline";
      this.btnValidateOnline.Size = new System.Drawing.Size(96, 23);
      this.btnValidateOnline.TabIndex = 3;
      this.btnValidateOnline.Text = "Activate";
      this.btnValidateOnline.Click += new System.EventHandler(this.OnActivateClick);
      // 
      // btnOffLineActivation
      // 
      this.btnOffLineActivation.Location = new System.Drawing.Point(292, 48);
      this.btnOffLineActivation.Name = "btnOffLineActivation";
      this.btnOffLineActivation.Size = new System.Drawing.Size(96, 23);
      this.btnOffLineActivation.TabIndex = 4;
      this.btnOffLineActivation.Text = "Offline Activation";
      this.btnOffLineActivation.Click += new System.EventHandler(this.OnOfflineClick);
      // 
      // btnBuyNow
      // 
      this.btnBuyNow.Location = new System.Drawing.Point(12, 437);
      this.btnBuyNow.Name = "btnBuyNow";
      this.btnBuyNow.Size = new System.Drawing.Size(75, 23);
      this.btnBuyNow.TabIndex = 3;
      this.btnBuyNow.Text = "Buy Now";
      this.btnBuyNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnBuyNow.Visible = false;
      // 
      // btnValidate
      // 
      this.btnValidate.Location = new System.Drawing.Point(252, 437);
      this.btnValidate.Name = "btnValidate";
      this.btnValidate.Size = new System.Drawing.Size(75, 23);
      this.btnValidate.TabIndex = 4;
      this.btnValidate.Text = "Close";
      this.btnValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnValidate.Click += new System.EventHandler(this.OnCloseClick);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(333, 437);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.Click += new System.EventHandler(this.OnCancelClick);
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // LicenseSetupDlg
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(420, 470);
      this.Controls.Add(this.grpLicenseType);
      this.Controls.Add(this.grpUserInformation);
      this.Controls.Add(this.grpActivation);
      this.Controls.Add(this.btnBuyNow);
      this.Controls.Add(this.btnValidate);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LicenseSetupDlg";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "License Setup";
      this.Load += new System.EventHandler(this.MyInitializeFormData);
      this.grpLicenseType.ResumeLayout(false);
      this.grpUserInformation.ResumeLayout(false);
      this.grpActivation.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Puts step 1 in the state of the licence: the product-key option and its box when the licence has a key.
    /// </summary>
    private void UpdateLicenseState()
    {
      bool hasProductKey = !string.IsNullOrEmpty(LicenseState.MyLicense.ProductKey);
      rbtnProductKey.Checked = hasProductKey;
      labelX6.Visible = hasProductKey;
      txtEnterProductKey.Visible = hasProductKey;
    }
  }
}
