using System;

namespace EvroTra.UI.Dialogs
{
    partial class LicenseSetupDlg
    {
        public bool RefreshDialog()
        {

            if (MyLicenseDataIsOk())
            {


                DisplayLicensePart(1);
                MyRefreshFormData();
                if (MyValidateLicensePart())
                {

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

            if (pnMode == 0)
            {
                this.Height = 225;
                cef0b2de06d4debeccb2e1f4b36bbda33.Visible = false;
                c51adb4cbf1941480360baf1ee3cc8a70.Visible = false;
                cc6b5f1f92cf9e85025122deb77d5b104.Visible = false;

            }
            if (pnMode == 1)
            {
                this.Height = 400;
                cef0b2de06d4debeccb2e1f4b36bbda33.Visible = true;
                c51adb4cbf1941480360baf1ee3cc8a70.Visible = false;
                cc6b5f1f92cf9e85025122deb77d5b104.Visible = false;
            }
            if (pnMode == 2)
            {
                this.Height = 505;
                if (EvroTra.Licensing.LicenseState.MyLicense.IsValid())
                {
                    c7d2599cfdeebe085408d1b2b8b710946.Text =  Localization.Local.Your_license_has_been_activated__Enjoy_EvsaVan_;
                    c5353c7e85f8d29cdd4f922c7aa00e83a.Image = EvroTra.Properties.Resources.ICO_OK;
                    cc6b5f1f92cf9e85025122deb77d5b104.Visible = false;
                    c8606bd2d1bc8dd4eb1283d24ac038aa5.Visible = false;
                    c7d2599cfdeebe085408d1b2b8b710946.Width = 340;
                }
                else
                {
                    c7d2599cfdeebe085408d1b2b8b710946.Text = Localization.Local.Please_click_on_Activate_button___;
                    c5353c7e85f8d29cdd4f922c7aa00e83a.Image = EvroTra.Properties.Resources.ICO_KO;
                    cc6b5f1f92cf9e85025122deb77d5b104.Visible = true;
                    c8606bd2d1bc8dd4eb1283d24ac038aa5.Visible = true;
                    c7d2599cfdeebe085408d1b2b8b710946.Width = 260;
                }


                cef0b2de06d4debeccb2e1f4b36bbda33.Visible = true;
                c51adb4cbf1941480360baf1ee3cc8a70.Visible = true;

            }
        }
        private bool MyLicenseDataIsOk()
        {
            string sError = EvroTra.Licensing.LicenseState.MyLicense.CheckLicense();
            if (EvroTra.Licensing.LicenseState.MyLicense.IsNeededToBeActivate() ||
                EvroTra.Licensing.LicenseState.MyLicense.IsValid())
            {

                c45fb5d77885702d75a3a5f8a058baf96.Image = EvroTra.Properties.Resources.ICO_OK;

                return true;
            }
            else
            {

                cd2c51502bf93a1b22b81eb5bf91e802f.WatermarkText = Localization.Local.Please_type_your_Product_Key_here___;
                c45fb5d77885702d75a3a5f8a058baf96.Image = EvroTra.Properties.Resources.ICO_KO;
                return false;
            }

        }
        bool ValidateActivate()
        {

            if (!EvroTra.Licensing.LicenseState.MyLicense.IsValid())
            {

                if (!EvroTra.Licensing.LicenseState.MyLicense.IsNeededToBeActivate())
                {
                    cc6b5f1f92cf9e85025122deb77d5b104.Visible = true;
                    return false;

                }
            }


            c5353c7e85f8d29cdd4f922c7aa00e83a.Image = EvroTra.Properties.Resources.ICO_OK;
            c7d2599cfdeebe085408d1b2b8b710946.Width = 340;
            c7d2599cfdeebe085408d1b2b8b710946.Text = Localization.Local.License_Activated__Enjoy_EvsaVan_;
            c7d2599cfdeebe085408d1b2b8b710946.Font = new System.Drawing.Font(Localization.Local.c_GoodDogPlain, 9F, System.Drawing.FontStyle.Bold);
            cc6b5f1f92cf9e85025122deb77d5b104.Visible = false;
            return true;




        }

        void MyInitializeFormData(object sender, EventArgs e) //loadLicense
        {
            UpdateLicenseState();
            RefreshDialog();
            string value = Register.LoadOnCU(Localization.Local.licenseType);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == Localization.Local.radioOption_Eval)
                {
                    c2f224f4e0b70d7ce68e7d4b4692d4294.Checked = true;
                }
            }
            c77b66d1f1363af515b427a598005e85e = false;

        }
        void MyRefreshFormData()
        {
            cdd03a5f85c1a38139a8778ba00a554a9.Text = EvroTra.Licensing.LicenseState.MyLicense.UserName;

            c994ca50d3d2f632fd817b03fcb69d0db.Text = EvroTra.Licensing.LicenseState.MyLicense.Company;
            c43864a46ea2ce2372f9cc8056057a5d8.Text = EvroTra.Licensing.LicenseState.MyLicense.Email;
            c7a3710a4f7736ab9230e4b4f053452df.Text = EvroTra.Licensing.LicenseState.MyLicense.Phone;


            if (!string.IsNullOrEmpty(EvroTra.Licensing.LicenseState.MyLicense.Country))
            {
                int item_pos = 0;


                for (int n = 0; n < c44ec42c8351ad1276e0244fd0c1e101f.Items.Count; n++)
                {
                    string t = c44ec42c8351ad1276e0244fd0c1e101f.Items[n].ToString();
                    if (EvroTra.Licensing.License.GetCountryCode(t) == c6dc3d0f2640c3f6966344fdfba46ffc0)
                    {
                        item_pos = n;
                        break;
                    }
                }
                c44ec42c8351ad1276e0244fd0c1e101f.SelectedIndex = item_pos;
            }
        }

        void RefreshMyValidationChoice()
        {
            if (EvroTra.Licensing.LicenseState.MyLicense.IsValid())
            {
                cc6b5f1f92cf9e85025122deb77d5b104.Visible = false;
                c8606bd2d1bc8dd4eb1283d24ac038aa5.Visible = false;
            }
        }


        private void OnRadioOptionEvent(object sender, EventArgs e)
        {
            if (c77b66d1f1363af515b427a598005e85e == true)
                return;
            if (!c05e27c8f1c2d67de1f4dd0738a7a6ad1.Checked)
            {
                return;
            }

            c0ecdb8854e3f7b50cb334f63e46cac14.Visible = c05e27c8f1c2d67de1f4dd0738a7a6ad1.Checked;
            cd2c51502bf93a1b22b81eb5bf91e802f.Visible = c05e27c8f1c2d67de1f4dd0738a7a6ad1.Checked;

            bool ok = Register.SaveOnCU(Localization.Local.licenseType, Localization.Local.licenseUnlimited);

            RefreshDialog();


        }

        private void OnRadioOptionEval(object sender, EventArgs e)
        {
            if (c77b66d1f1363af515b427a598005e85e == true)
                return;

            if (!c9468e919447bd41b2af6391bf8d1656d.Checked)
            {
                return;
            }
            EvroTra.Licensing.LicenseState.MyLicense.SetEvalProductKey();
            c0ecdb8854e3f7b50cb334f63e46cac14.Visible = false;
            cd2c51502bf93a1b22b81eb5bf91e802f.Visible = false;
            RefreshDialog();
        }


        private void OnTextCompanyTextChanged(object sender, EventArgs e)
        {
            EvroTra.Licensing.LicenseState.MyLicense.Company = c994ca50d3d2f632fd817b03fcb69d0db.Text;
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
            EvroTra.Licensing.LicenseState.MyLicense.UserName = cdd03a5f85c1a38139a8778ba00a554a9.Text;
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

            c9b87099c6b87ec1eeda9625db0a63c37.Image = EvroTra.Properties.Resources.ICO_KO;

            if (string.IsNullOrEmpty(cdd03a5f85c1a38139a8778ba00a554a9.Text))
            {

                return false;
            }
            if (string.IsNullOrEmpty(c994ca50d3d2f632fd817b03fcb69d0db.Text))
            {

                return false;
            }
            if (string.IsNullOrEmpty(c43864a46ea2ce2372f9cc8056057a5d8.Text))
            {

                return false;
            }
            if (!c43864a46ea2ce2372f9cc8056057a5d8.Text.Contains(Localization.Local._at_))
            {

                return false;
            }
            if (!c43864a46ea2ce2372f9cc8056057a5d8.Text.Contains(Localization.Local._dot_))
            {

                return false;
            }
            if (string.IsNullOrEmpty(c7a3710a4f7736ab9230e4b4f053452df.Text))
            {

                return false;
            }
            if (c44ec42c8351ad1276e0244fd0c1e101f.SelectedIndex == -1)
            {

                return false;
            }


            c9b87099c6b87ec1eeda9625db0a63c37.Image = EvroTra.Properties.Resources.ICO_OK;
            return true;
        }

        private void OnEmailTextChanged(object sender, EventArgs e)
        {
            EvroTra.Licensing.LicenseState.MyLicense.Email = c43864a46ea2ce2372f9cc8056057a5d8.Text;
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
            EvroTra.Licensing.LicenseState.MyLicense.Phone = c7a3710a4f7736ab9230e4b4f053452df.Text;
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
