/*
 * Builds the license setup window as part of a partial Form class, holding the DotNetBar and
 * WinForms controls for three steps (license type, user information, activation) plus the
 * customer's contact details. The constructor copies name, company, email, phone and country from
 * LicenseState.MyLicense into fields. It then lets InitializeComponent create the controls, and
 * only afterwards replaces group, radio button, label and button captions with strings from
 * _Resource. Dispose releases the designer's component container before the base form cleans up.
 */
using System.ComponentModel;
using System.Net.Sockets;
using System.Windows.Forms;
using DevComponents.DotNetBar.Validator;
using DevComponents.Editors;
using QlmLicenseLib;
using EvroTra.Licensing;

namespace EvroTra.UI.Dialogs
{
  public partial class LicenseSetupDlg : Form
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private DevComponents.DotNetBar.StyleManager styleManager1;

    private System.Windows.Forms.RadioButton rbtnTrial;
    private System.Windows.Forms.RadioButton rbtnBeta;
    private System.Windows.Forms.RadioButton rbtnProductKey;
    private DevComponents.DotNetBar.Controls.GroupPanel grpLicenseType;
    private DevComponents.DotNetBar.Controls.GroupPanel grpUserInformation;
    private DevComponents.DotNetBar.LabelX labelX2;
    private DevComponents.DotNetBar.LabelX labelX3;
    private DevComponents.DotNetBar.LabelX labelX4;
    private DevComponents.DotNetBar.LabelX labelX5;
    private DevComponents.DotNetBar.ButtonX btnCancel;
    private DevComponents.DotNetBar.ButtonX btnBuyNow;
    private DevComponents.DotNetBar.ButtonX btnValidate;
    private DevComponents.DotNetBar.Controls.TextBoxX txtEnterProductKey;
    private DevComponents.DotNetBar.Validator.SuperValidator superValidator1;
    private System.Windows.Forms.ErrorProvider errorProvider1;
    private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
    private DevComponents.DotNetBar.Validator.RegularExpressionValidator regularExpressionValidator1;
    private DevComponents.DotNetBar.Controls.TextBoxX tbxEmail;
    private DevComponents.DotNetBar.Controls.TextBoxX tbxName;
    private DevComponents.DotNetBar.Controls.ComboBoxEx cbxCountry;
    private DevComponents.Editors.ComboItem comboItem1;
    private DevComponents.DotNetBar.Controls.TextBoxX tbxCompany;
    private DevComponents.DotNetBar.LabelX labelX8;
    private System.Windows.Forms.PictureBox pictureBox2;
    private DevComponents.DotNetBar.ButtonX btnValidateOnline;
    private System.Windows.Forms.PictureBox pictureBox1;
    private DevComponents.DotNetBar.Controls.TextBoxX tbxPhone;
    private DevComponents.DotNetBar.LabelX labelX6;
    private DevComponents.DotNetBar.Controls.GroupPanel grpActivation;
    private DevComponents.DotNetBar.LabelX labelX7;
    private System.Windows.Forms.PictureBox pictureBox3;
    private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
    private DevComponents.DotNetBar.LabelX labelX9;
    private DevComponents.DotNetBar.ButtonX btnOffLineActivation;

    /// <summary>
    /// Readonly, so the country read from MyLicense in the constructor stays fixed for the dialog's
    /// lifetime.
    /// </summary>
    private readonly string _countryValue;
    /// <summary>
    /// Starts as true for every new dialog instance.
    /// </summary>
    private bool _fromActivate = true;
    private string _sCompany;
    private string _sEmail;
    private string _sUserName;
    private string _sPhone;
    private BackgroundWorker m_Worker;

    public LicenseSetupDlg()
    {
      // LicenseState.MyLicense must already be set when the dialog is built, because reading its
      // members on null would throw before any control exists.
      _sUserName = LicenseState.MyLicense.UserName;
      _sCompany = LicenseState.MyLicense.Company;
      _sEmail = LicenseState.MyLicense.Email;
      _sPhone = LicenseState.MyLicense.Phone;
      _countryValue = LicenseState.MyLicense.Country;

      // Captions are assigned only after this call, because the control fields are created here
      // and would still be null before it.
      InitializeComponent();

      // Resource strings overwrite whatever captions InitializeComponent set, so the displayed
      // texts follow the current resource set.
      grpLicenseType.Text = _Resource.sStep_1___Select_license_type;
      grpUserInformation.Text = _Resource.sStep_2___User_Information;
      grpActivation.Text = _Resource.sStep_3_Activation;

      rbtnBeta.Text = _Resource.sBeta_License;
      rbtnProductKey.Text = _Resource.sI_have_my_Product_Key;
      labelX9.Text = _Resource.sPlease_fill_in_the_contact_form;
      labelX5.Text = _Resource.sName;
      labelX4.Text = _Resource.sCompany;
      labelX3.Text = _Resource.sEmail;
      labelX8.Text = _Resource.sPhone;
      labelX2.Text = _Resource.sCountry;
      btnValidateOnline.Text = _Resource.sActivate;
      btnOffLineActivation.Text = _Resource.Offline_Activation;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Managed components are released only on explicit disposal, not when called from a
      // finalizer.
      if( disposing )
      {
        // The container can be null if no designer component was ever added to it.
        if(components != null)
        {
          components.Dispose();
        }
      }
      // The base call runs in both paths so the form's own resources are freed either way.
      base.Dispose( disposing );
    }
  }
}
