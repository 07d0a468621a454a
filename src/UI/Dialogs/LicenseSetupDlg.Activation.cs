/*
 * Handles the licence dialog's events: editing the product key and the country, activating on a
 * background worker, falling back to activation by web, and switching the licence type. Each
 * handler writes into LicenseState.MyLicense, the shared licence object, and then redraws the
 * dialog from it. OnActivateClick creates m_Worker, OnActivationDoWork calls ActivateLicense off
 * the UI thread, and OnActivationCompleted reports the result on the UI thread and releases the
 * worker. While m_Worker is not null an activation is under way, so a second click asks it to
 * cancel instead of starting another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using System.Diagnostics;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;


using EvroTra.Licensing;

namespace EvroTra.UI.Dialogs
{
    public partial class LicenseSetupDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Only a name that maps to a country code updates the licence; an unknown or empty name
        /// leaves the stored country and the shown part unchanged.
        /// </summary>
        private void OnCountryChanged(object sender, System.EventArgs e)
        {
            string CountryCode = EvroTra.Licensing.License.GetCountryCode(cbxCountry.Text);
            if (!string.IsNullOrEmpty(CountryCode))
            {
                LicenseState.MyLicense.Country = CountryCode;

                // Chooses which part of the dialog to show by whether MyValidateLicensePart
                // accepts the fields now held.
                if (MyValidateLicensePart())
                {
                    DisplayLicensePart(2);
                }
                else
                {
                    DisplayLicensePart(1);
                }
            }
        }
        private void OnActivateClick(object sender, System.EventArgs e)
        {

            // A click while m_Worker exists only calls CancelAsync and returns, so two activations
            // never run at once; m_Worker is cleared in OnActivationCompleted.
            if (m_Worker != null)
            {
                m_Worker.CancelAsync();
                return;
            }
            m_Worker = new BackgroundWorker();
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnActivationCompleted);
            m_Worker.DoWork += new DoWorkEventHandler(OnActivationDoWork);
            // Must be set before any CancelAsync call; otherwise a later click would throw
            // InvalidOperationException.
            m_Worker.WorkerSupportsCancellation = true;
            
            // Swaps the status label for the progress bar; OnActivationCompleted swaps them back.
            labelX7.Visible = false;
            progressBarX1.Visible = true;
            progressBarX1.Text = ConstStrings.Connecting_to_IXVANOR_Solutions_Server___;
            
            m_Worker.RunWorkerAsync();
        }
        private void OnActivationDoWork(System.Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread and touches no controls. An exception thrown here goes
            // into e.Error, which the completed handler does not read, so the licence state alone
            // decides the outcome.
            LicenseState.MyLicense.ActivateLicense();
        }
        private void OnActivationCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            labelX7.Visible = true;
            progressBarX1.Visible = false;
            // Validity is read from MyLicense after RefreshMyValidationChoice. Web activation is
            // offered only when the licence is still invalid and IsNeededToBeActivate says it
            // needs activating.
            RefreshMyValidationChoice();
            if (!LicenseState.MyLicense.IsValid())
            {
                if (LicenseState.MyLicense.IsNeededToBeActivate())
                {
                    if (MessageBox.Show(ConstStrings.Is_not_possible_to_connect_to_IXVANOR_Solutions_Server__Do_you_want_to_activate_by_web_, ConstStrings.Activation_fail, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            // Opens a pool-held address with the shell; if starting it or the
                            // input box throws, the catch shows the web failure notice.
                            Process p = Process.Start(StringPool.Get(22990));
                            
                            string computerKey = string.Empty;
                            // The typed key becomes ComputerKey and the dialog is redrawn only on
                            // OK; Cancel leaves the licence unchanged.
                            if (ShowInputBox(StringPool.Get(3558), StringPool.Get(23071), ref computerKey) == System.Windows.Forms.DialogResult.OK)
                            {
                                LicenseState.MyLicense.ComputerKey = computerKey;
                                RefreshDialog();
                            }

                        }
                        catch (Exception)
                        {
                            System.Windows.Forms.DialogResult r = MessageBox.Show(ConstStrings.Is_not_possible_to_activate_the_license_by_web__Please_contact_to_support_tdmsolutions_com, StringPool.Get(3558));
                        }
                    }
                }
            }
            else
            {
                // Success: shows the OK icon and widens the label to 340 pixels for the success
                // line in a bold 9-point font.
                pictureBox3.Image = ConstResources.ICO_OK;
                labelX7.Width = 340;
                labelX7.Text = ConstStrings.License_Activated__Enjoy_EvsaVan_;
                labelX7.Font = new Font(StringPool.Get(20948), 9, FontStyle.Bold);
            }

            // Detaching both handlers and clearing m_Worker lets the next Activate click build a
            // fresh worker. Removing new delegate instances works because delegate equality
            // compares target and method.
            m_Worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnActivationCompleted);
            m_Worker.DoWork-= new DoWorkEventHandler(OnActivationDoWork);
            m_Worker = null;

        }

        /// <summary>
        /// Builds a query from the licence fields in a fixed order: product key, user name,
        /// company, email, phone, country, machine ID. The first empty field makes it return
        /// string.Empty instead of a partial query.
        /// </summary>
        private string BuildActivationQuery()
        {

            string strContent = "";
            string paramUserName = StringPool.Get(23116);
            string paramProductKey = StringPool.Get(23125);
            string paramCompany = StringPool.Get(23132);
            string paramEmail = StringPool.Get(23147);
            string paramPhone = StringPool.Get(23156);
            string paramCountry = StringPool.Get(23167);
            string paramMachineId = StringPool.Get(23182);


            string val = StringPool.Get(23201);
            if (LicenseState.MyLicense.ProductKey != string.Empty)
            {
                // The pool pattern is formatted with '?', the key's parameter name and the key.
                // Each later field appends the same pattern to the text built so far and formats
                // the whole text again with val, its parameter name and its value.
                strContent += string.Format(StringPool.Get(23204), '?', paramProductKey, LicenseState.MyLicense.ProductKey);
            }
            else
            {
                return string.Empty;
            }

            if (LicenseState.MyLicense.UserName != string.Empty)
            {
                strContent += StringPool.Get(23204);
                strContent = string.Format(strContent, val, paramUserName, LicenseState.MyLicense.UserName);
            }
            else
            {
                return string.Empty;
            }

            if (LicenseState.MyLicense.Company != string.Empty)
            {
                strContent += StringPool.Get(23204);
                strContent = string.Format(strContent, val, paramCompany, LicenseState.MyLicense.Company);
            }
            else
            {
                return string.Empty;
            }
            if (LicenseState.MyLicense.Email != string.Empty)
            {
                strContent += StringPool.Get(23204);
                strContent = string.Format(strContent, val, paramEmail, LicenseState.MyLicense.Email);
            }
            else
            {
                return string.Empty;
            }

            if (LicenseState.MyLicense.Phone != string.Empty)
            {
                strContent += StringPool.Get(23204);
                strContent = string.Format(strContent, val, paramPhone, LicenseState.MyLicense.Phone);
            }
            else
            {
                return string.Empty;
            }
            if (LicenseState.MyLicense.Country != string.Empty)
            {
                strContent += StringPool.Get(23204);
                strContent = string.Format(strContent, val, paramCountry, LicenseState.MyLicense.Country);
            }
            else
            {
                return string.Empty;
            }
            if (LicenseState.MyLicense.MachineId != string.Empty)
            {
                strContent += StringPool.Get(23204);
                strContent = string.Format(strContent, val, paramMachineId, LicenseState.MyLicense.MachineId);
            }
            else
            {
                return string.Empty;
            }
            return strContent;
        }
        private void OnProductKeyChanged(object sender, System.EventArgs e)
        {
            string productKey = txtEnterProductKey.Text;
            // _fromActivate is raised around the radio change, so OnLicenseTypeCheckedChanged, if
            // raised by it, returns at once.
            _fromActivate = true;
            rbtnProductKey.Checked = true;
            _fromActivate = false;
            // The key is upper-cased and passed through pool-defined replacements before it is
            // stored. Every edit also clears ComputerKey before RefreshDialog redraws from the
            // licence.
            productKey = productKey.ToUpper();
            productKey = productKey.Replace(StringPool.Get(23225), StringPool.Get(15211));
            productKey = productKey.Replace(StringPool.Get(16283), string.Empty);
            productKey = productKey.Replace(StringPool.Get(23228), string.Empty);
            productKey = productKey.Replace(StringPool.Get(23231), string.Empty);
            LicenseState.MyLicense.ProductKey = productKey;

            LicenseState.MyLicense.ComputerKey = string.Empty;
            RefreshDialog();
        }
        private void OnCloseClick(object sender, System.EventArgs e)
        {
            this.Close();
        }
        private void OnCancelClick(object sender, System.EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Each Tab handler moves focus to a fixed next field and sets Handled so the key goes no
        /// further.
        /// </summary>
        private void OnKeyDownFocusNext1(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Tab))
            {
                tbxCompany.Focus();
                e.Handled = true;
            }
        }
        private void OnKeyDownFocusNext2(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Tab))
            {
                tbxEmail.Focus();
                e.Handled = true;
            }
        }
        private void OnKeyDownFocusNext3(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Tab))
            {
                tbxPhone.Focus();
                e.Handled = true;
            }
        }
        private void OnKeyDownFocusCountry(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Tab))
            {
                cbxCountry.Focus();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Builds a modal input form on the spot. value goes in as the initial text and comes back
        /// with whatever the box holds, after OK and Cancel alike, so callers must check the
        /// returned DialogResult.
        /// </summary>
        private DialogResult ShowInputBox(string title, string promptText, ref string value)
        {
            Form form = new Form();
            Label  label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            
            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;
            buttonOk.Text = StringPool.Get(23240);
            buttonCancel.Text = StringPool.Get(23245);
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;
            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The width is the label's right edge plus 10 pixels but at least 300; a label ending
            // at x=420 gives 430, a short one gives 300.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            // Owned by Rhino's main window, so it stays in front of that window while open.
            DialogResult dialogResult = form.ShowDialog(RhinoApp.MainWindow());
            value = textBox.Text;
            return dialogResult;


        }
        private void OnOfflineClick(object sender, System.EventArgs e)
        {
            OffLineDlg dlg = new OffLineDlg();
            dlg.ShowDialog();
            // Redraws from the licence state once the offline dialog closes.
            RefreshDialog();
        }
        private void OnLicenseTypeCheckedChanged(object sender, System.EventArgs e)
        {
            // Returns for changes made from OnProductKeyChanged and for the unchecking side of a
            // change; only rbtnBeta becoming checked goes on.
            if (_fromActivate)            return;
            if (!rbtnBeta.Checked)            return;


            // Saves a pool-named value through Register.SaveOnCU, shows a message, then closes the
            // dialog whatever the save returned.
            bool b = Register.SaveOnCU(StringPool.Get(21170), StringPool.Get(15149));
            DialogResult r = MessageBox.Show(StringPool.Get(23258), StringPool.Get(3558), MessageBoxButtons.OK);
            Close();
        }
    }
}
