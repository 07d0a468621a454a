/*
 * Drives the three-step licence dialog from the shared licence object LicenseState.MyLicense.
 * RefreshDialog picks how many steps to show: step 1 alone when the licence check fails, steps 1
 * and 2 once the licence passes, and all three once the contact fields pass MyValidateLicensePart.
 * Each contact text box writes its text into the licence and then recomputes the visible steps, so
 * typing in step 2 can open or close step 3. The radio handlers store a licence choice and call
 * RefreshDialog again, but ignore changes while _fromActivate is true; the Load handler clears it
 * as its last step.
 */
using System;

namespace EvroTra.UI.Dialogs
{
    partial class LicenseSetupDlg
    {
        /// <summary>
        /// Returns true on every path, so a caller cannot tell from the result which step ended up
        /// shown.
        /// </summary>
        public bool RefreshDialog()
        {

            if (MyLicenseDataIsOk())
            {


                DisplayLicensePart(1);
                // Loading the stored fields into the text boxes raises their TextChanged handlers,
                // which write the same values back and recompute the visible steps before the
                // check below runs.
                MyRefreshFormData();
                if (MyValidateLicensePart())
                {

                    // Whatever ValidateActivate writes into labelX7 is replaced by
                    // DisplayLicensePart(2), which sets the label text and width again from
                    // IsValid.
                    bool success = ValidateActivate();

                    DisplayLicensePart(2);

                    return true;
                }
                DisplayLicensePart(1);

            }
            else
            {
                DisplayLicensePart(0);
            }

            return true;

        }

        /// <summary>
        /// 0 LicenseData
        /// 1 LicenseData + LicensePart
        /// 2 LicenseData + LicensePart + Validation Part
        /// </summary>
        /// <param name="pnMode"></param>
        void DisplayLicensePart(int pnMode)
        {

            // Any value other than 0, 1 or 2 leaves the dialog as it is; the form height grows
            // 225, 400, 505 with each step shown.
            if (pnMode == 0)
            {
                this.Height = 225;
                grpUserInformation.Visible = false;
                grpActivation.Visible = false;
                btnValidateOnline.Visible = false;

            }
            if (pnMode == 1)
            {
                this.Height = 400;
                grpUserInformation.Visible = true;
                grpActivation.Visible = false;
                btnValidateOnline.Visible = false;
            }
            if (pnMode == 2)
            {
                this.Height = 505;
                // Only an invalid licence gets the Activate and Offline Activation buttons back,
                // so they stay hidden after a successful activation.
                if (EvroTra.Licensing.LicenseState.MyLicense.IsValid())
                {
                    labelX7.Text =  Localization.Local.Your_license_has_been_activated__Enjoy_EvsaVan_;
                    pictureBox3.Image = EvroTra.Properties.Resources.ICO_OK;
                    btnValidateOnline.Visible = false;
                    btnOffLineActivation.Visible = false;
                    labelX7.Width = 340;
                }
                else
                {
                    labelX7.Text = Localization.Local.Please_click_on_Activate_button___;
                    pictureBox3.Image = EvroTra.Properties.Resources.ICO_KO;
                    btnValidateOnline.Visible = true;
                    btnOffLineActivation.Visible = true;
                    labelX7.Width = 260;
                }


                grpUserInformation.Visible = true;
                grpActivation.Visible = true;

            }
        }
        /// <summary>
        /// Accepts a licence that is already valid or is only waiting for activation; otherwise it
        /// prompts for a key through the watermark and shows the red icon in step 1.
        /// </summary>
        private bool MyLicenseDataIsOk()
        {
            string sError = EvroTra.Licensing.LicenseState.MyLicense.CheckLicense();
            if (EvroTra.Licensing.LicenseState.MyLicense.IsNeededToBeActivate() ||
                EvroTra.Licensing.LicenseState.MyLicense.IsValid())
            {

                pictureBox1.Image = EvroTra.Properties.Resources.ICO_OK;

                return true;
            }
            else
            {

                txtEnterProductKey.WatermarkText = Localization.Local.Please_type_your_Product_Key_here___;
                pictureBox1.Image = EvroTra.Properties.Resources.ICO_KO;
                return false;
            }

        }
        /// <summary>
        /// Returns false only when the licence is neither valid nor waiting for activation, leaving
        /// the label untouched and the Activate button visible; a licence still waiting for
        /// activation also gets the activated text and icon here.
        /// </summary>
        bool ValidateActivate()
        {

            if (!EvroTra.Licensing.LicenseState.MyLicense.IsValid())
            {

                if (!EvroTra.Licensing.LicenseState.MyLicense.IsNeededToBeActivate())
                {
                    btnValidateOnline.Visible = true;
                    return false;

                }
            }


            pictureBox3.Image = EvroTra.Properties.Resources.ICO_OK;
            labelX7.Width = 340;
            labelX7.Text = Localization.Local.License_Activated__Enjoy_EvsaVan_;
            labelX7.Font = new System.Drawing.Font(Localization.Local.c_GoodDogPlain, 9F, System.Drawing.FontStyle.Bold);
            btnValidateOnline.Visible = false;
            return true;




        }

        /// <summary>
        /// Runs on Load: sets the product-key option from the licence, lays out the steps, then
        /// restores the saved licence type before clearing _fromActivate.
        /// </summary>
        void MyInitializeFormData(object sender, EventArgs e) //loadLicense
        {
            UpdateLicenseState();
            RefreshDialog();
            string value = Register.LoadOnCU(Localization.Local.licenseType);
            if (!string.IsNullOrEmpty(value))
            {
                // A saved value equal to radioOption_Eval checks the Beta option rather than the
                // Trial one.
                if (value == Localization.Local.radioOption_Eval)
                {
                    rbtnBeta.Checked = true;
                }
            }
            _fromActivate = false;

        }
        /// <summary>
        /// Copies the licence contact fields into step 2; the country list is only touched when the
        /// licence has a country.
        /// </summary>
        void MyRefreshFormData()
        {
            tbxName.Text = EvroTra.Licensing.LicenseState.MyLicense.UserName;

            tbxCompany.Text = EvroTra.Licensing.LicenseState.MyLicense.Company;
            tbxEmail.Text = EvroTra.Licensing.LicenseState.MyLicense.Email;
            tbxPhone.Text = EvroTra.Licensing.LicenseState.MyLicense.Phone;


            if (!string.IsNullOrEmpty(EvroTra.Licensing.LicenseState.MyLicense.Country))
            {
                int item_pos = 0;


                for (int n = 0; n < cbxCountry.Items.Count; n++)
                {
                    string t = cbxCountry.Items[n].ToString();
                    // Matches on _countryValue, not on the licence Country; if no entry's code
                    // matches, item_pos stays 0 and the first country is selected.
                    if (EvroTra.Licensing.License.GetCountryCode(t) == _countryValue)
                    {
                        item_pos = n;
                        break;
                    }
                }
                cbxCountry.SelectedIndex = item_pos;
            }
        }

        /// <summary>
        /// Only hides the activation buttons; for an invalid licence it leaves their visibility as
        /// it was.
        /// </summary>
        void RefreshMyValidationChoice()
        {
            if (EvroTra.Licensing.LicenseState.MyLicense.IsValid())
            {
                btnValidateOnline.Visible = false;
                btnOffLineActivation.Visible = false;
            }
        }


        private void OnRadioOptionEvent(object sender, EventArgs e)
        {
            if (_fromActivate == true)
                return;
            // CheckedChanged also fires when the option is cleared, so only the newly checked
            // option saves licenseUnlimited and refreshes.
            if (!rbtnProductKey.Checked)
            {
                return;
            }

            labelX6.Visible = rbtnProductKey.Checked;
            txtEnterProductKey.Visible = rbtnProductKey.Checked;

            bool ok = Register.SaveOnCU(Localization.Local.licenseType, Localization.Local.licenseUnlimited);

            RefreshDialog();


        }

        private void OnRadioOptionEval(object sender, EventArgs e)
        {
            if (_fromActivate == true)
                return;

            if (!rbtnTrial.Checked)
            {
                return;
            }
            // The trial option writes an evaluation key into the licence and hides the key box
            // before the licence is checked again.
            EvroTra.Licensing.LicenseState.MyLicense.SetEvalProductKey();
            labelX6.Visible = false;
            txtEnterProductKey.Visible = false;
            RefreshDialog();
        }


        private void OnTextCompanyTextChanged(object sender, EventArgs e)
        {
            // Writes to the licence before validating, so the licence keeps partial input even
            // while step 3 stays hidden.
            EvroTra.Licensing.LicenseState.MyLicense.Company = tbxCompany.Text;
            if (MyValidateLicensePart())
            {
                DisplayLicensePart(2);
            }
            else
            {

                DisplayLicensePart(1);
            }
        }

        private void OnTextNameTextChanged(object sender, EventArgs e)
        {
            // Same pattern as the company box: store the text, then show step 3 only if every
            // contact field passes.
            EvroTra.Licensing.LicenseState.MyLicense.UserName = tbxName.Text;
            if (MyValidateLicensePart())
            {

                DisplayLicensePart(2);
            }
            else
            {

                DisplayLicensePart(1);
            }
        }

        bool MyValidateLicensePart() //validateEval
        {

            // The red icon is set first so that every early return below leaves step 2 marked as
            // incomplete.
            pictureBox2.Image = EvroTra.Properties.Resources.ICO_KO;

            if (string.IsNullOrEmpty(tbxName.Text))
            {

                return false;
            }
            if (string.IsNullOrEmpty(tbxCompany.Text))
            {

                return false;
            }
            if (string.IsNullOrEmpty(tbxEmail.Text))
            {

                return false;
            }
            // The email only has to contain both the _at_ and _dot_ strings somewhere, in any
            // order.
            if (!tbxEmail.Text.Contains(Localization.Local._at_))
            {

                return false;
            }
            if (!tbxEmail.Text.Contains(Localization.Local._dot_))
            {

                return false;
            }
            if (string.IsNullOrEmpty(tbxPhone.Text))
            {

                return false;
            }
            // SelectedIndex is -1 while no country is chosen, which keeps step 3 hidden even with
            // all text filled.
            if (cbxCountry.SelectedIndex == -1)
            {

                return false;
            }


            pictureBox2.Image = EvroTra.Properties.Resources.ICO_OK;
            return true;
        }

        private void OnEmailTextChanged(object sender, EventArgs e)
        {
            // Store the email, then recompute steps exactly as the name and company boxes do.
            EvroTra.Licensing.LicenseState.MyLicense.Email = tbxEmail.Text;
            if (MyValidateLicensePart())
            {

                DisplayLicensePart(2);
            }
            else
            {

                DisplayLicensePart(1);
            }
        }

        private void OnPhoneTextChanged(object sender, EventArgs e)
        {
            // Store the phone, then recompute steps; clearing this box hides step 3 again.
            EvroTra.Licensing.LicenseState.MyLicense.Phone = tbxPhone.Text;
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
}
